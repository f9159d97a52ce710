/*
 * Builds a description of the running platform from the executing assembly version, the OS
 * platform and version, and a Docker or Snap tag, and can add it to an HttpClient as a user-agent
 * value. Docker is detected through /.dockerenv or the keyword in PID 1's cgroup file, and Snap
 * through the SNAP environment variable.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;

namespace LicensingService.Shared.Utils.Utils
{
    public static class PlatformInfo
    {
        public static string Version()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string GetOsVersion()
        {
            var osInfo = Environment.OSVersion;
            return $"{osInfo.Platform} {osInfo.Version}";
        }
        public static bool IsDocker()
        {
            return File.Exists("/.dockerenv") || IsRunningInCGroup("docker");
        }

        public static bool IsSnap()
        {
            return Environment.GetEnvironmentVariable("SNAP") != null;
        }

        public static bool IsRunningInCGroup(string keyword)
        {
            try
            {
                if (!File.Exists("/proc/1/cgroup"))
                {
                    return false;
                }
                var cgroupContent = File.ReadAllText("/proc/1/cgroup");
                // This is a plain substring match, so any cgroup line containing the keyword
                // counts.
                return cgroupContent.Contains(keyword);
            }
            catch
            {
                return false;
            }
        }

        public static object FullInfo()
        {
            var environment = string.Empty;
            if (IsDocker())
            {
                environment = "Docker";
            }

            // Checked after Docker, so when both apply the tag is Snap.
            if (IsSnap())
            {
                environment = "Snap";
            }
            // Format is "{version} - {platform} {osversion} {tag}"; with no tag the string ends in
            // a trailing space.
            return $"{Version()} - {GetOsVersion()} {environment}";
        }

        public static void AddUserAgentHeader(HttpClient httpClient, string product)
        {
            // A null client is skipped; each call adds another user-agent value to the same
            // client.
            httpClient?.DefaultRequestHeaders.Add("user-agent", $"{product} {FullInfo()}");
        }
    }
}
