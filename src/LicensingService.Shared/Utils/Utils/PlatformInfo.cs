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
                return cgroupContent.Contains(keyword);
            }
            catch
            {
                return false;
            }
        }

        public static object FullInfo()
        {
            var isEnv = string.Empty;
            if (IsDocker())
            {
                isEnv = "Docker";
            }

            if (IsSnap())
            {
                isEnv = "Snap";
            }
            return $"{Version()} - {GetOsVersion()} {isEnv}";
        }

        public static void AddUserAgentHeader(HttpClient x, string product)
        {
            x?.DefaultRequestHeaders.Add("user-agent", $"{product} {FullInfo()}");
        }
    }
}
