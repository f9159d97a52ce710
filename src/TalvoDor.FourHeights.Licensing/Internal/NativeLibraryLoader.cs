/*
 * Finds and loads the native licensing library and its dependencies, trying several folders in a
 * fixed order. On Windows each candidate folder is registered with AddDllDirectory, and
 * Licensing_Initialize is attempted until one call succeeds. On macOS and Linux the dependency
 * libraries are opened with dlopen from the first folder that holds all of them, and then
 * Licensing_Initialize is called. If nothing succeeds, or the platform is none of these,
 * InvalidOperationException is thrown.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TalvoDor.FourHeights.Licensing.Internal
{
    internal static class NativeLibraryLoader
    {
        private static readonly string RuntimeIdentifierWinX86 = "win-x86";
        private static readonly string RuntimeIdentifierWinX64 = "win-x64";
        private static readonly string RuntimeIdentifierWinArm64 = "win-arm64";
        private static readonly string RuntimeIdentifierOsxX64 = "osx-x64";
        private static readonly string RuntimeIdentifierOsxArm64 = "osx-arm64";
        private static readonly string RuntimeIdentifierLinuxX64 = "linux-x64";
        private static readonly string RuntimeIdentifierLinuxArm64 = "linux-arm64";
        /// <summary>
        /// Preloaded in this array order. GetPlatformLibraryName turns each entry into a file name
        /// for the current platform.
        /// </summary>
        private static readonly SharedLibrary[] Dependencies = {
            new SharedLibrary("de265", "0"),
            new SharedLibrary("heif", "1"),
        };

        // System defaults plus the user directories.
        // Only Windows and Talvodor_Licensing.dll in AnyCpuPlatformFolder need this flag.
        const uint LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool SetDefaultDllDirectories(uint dirFlags);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int AddDllDirectory(string newDir);

        [DllImport("libc", EntryPoint = "dlopen")]
        private static extern IntPtr dlopen_linux(string filename, int flags);

        [DllImport("libSystem", EntryPoint = "dlopen")]
        private static extern IntPtr dlopen_macos(string filename, int flags);

        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern void Licensing_Initialize();

        internal static void LoadNativeLibraries()
        {
            if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Candidates are tried in this order: the assembly's runtimes/<rid>/native folder,
                // the assembly folder, the app folder's <rid> subfolder, and the app folder.
                // Folders that are null or missing are skipped when registering, but
                // initialization is still attempted for them.
                foreach(var (searchPath, addWellKnowns) in new[]
                {
                    (GetNativeLibsFolder(), false),
                    (GetAssemblyFolder(), false),
                    (GetAnyCpuPlatformFolder(), true),
                    (GetAppFolder(), false),
                })
                {
                    // Enable well-known lib search directories for AnyCpuPlatformFolder
                    if(addWellKnowns)
                        SetDefaultDllDirectories(LOAD_LIBRARY_SEARCH_DEFAULT_DIRS);

                    // Register the directory, then try to load the library
                    TryAddDllDirectory(searchPath);

                    // Stops at the first folder from which Licensing_Initialize runs without
                    // throwing. Directories registered in earlier iterations remain registered for
                    // later attempts.
                    if(TryInitLicensingLib())
                        return;
                }
            }
            else if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX) || RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // Try folders where we pre-load dependencies
                if(TryPreloadDependencies(GetNativeLibsFolder()) || TryPreloadDependencies(GetAssemblyFolder()) || TryPreloadDependencies(GetAppFolder()))
                {
                    // Unlike the Windows path, this call is not guarded, so an exception here
                    // propagates out of the static constructor.
                    Licensing_Initialize();
                    return;
                }
            }

            // Also reached on any platform other than Windows, macOS and Linux.
            throw new InvalidOperationException("Failed to load native libraries");
        }

        /// <summary>
        /// Any exception from the native call, such as a library that cannot be resolved, counts as
        /// failure, so the caller moves on to the next folder.
        /// </summary>
        private static bool TryInitLicensingLib()
        {
            try
            {
                Licensing_Initialize();
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        private static string GetAppFolder()
        {
            return AppContext.BaseDirectory;
        }
        /// <summary>
        /// For example, an assembly in /app/lib on Linux x64 gives
        /// /app/lib/runtimes/linux-x64/native. It returns null when the assembly location or the
        /// runtime identifier is empty.
        /// </summary>
        private static string? GetNativeLibsFolder()
        {
            var assemblyFolder = GetAssemblyFolder();
            if(string.IsNullOrEmpty(assemblyFolder))
                return null;

            var identifier = GetRuntimeIdentifier();
            if(string.IsNullOrEmpty(identifier))
                return null;

            return Path.Combine(assemblyFolder, "runtimes", identifier, "native");
        }
        private static string GetAssemblyFolder()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Returns the runtime-identifier subfolder of the app base directory, for example
        /// &lt;app&gt;/win-x64. It returns null only when no identifier is known.
        /// </summary>
        private static string? GetAnyCpuPlatformFolder()
        {
            var appFolder = GetAppFolder();

            var identifier = GetRuntimeIdentifier();
            if(string.IsNullOrEmpty(identifier))
                return null;

            return Path.Combine(appFolder, identifier);
        }
        /// <summary>
        /// Any process architecture other than the listed ones falls back to the x64 identifier. An
        /// unrecognized operating system gives null.
        /// </summary>
        private static string? GetRuntimeIdentifier()
        {
            if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                switch(RuntimeInformation.ProcessArchitecture)
                {
                    case Architecture.X86:
                        return RuntimeIdentifierWinX86;
                    case Architecture.Arm64:
                        return RuntimeIdentifierWinArm64;
                    default:
                        return RuntimeIdentifierWinX64;
                }
            }
            else if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return RuntimeInformation.ProcessArchitecture == Architecture.Arm64 ? RuntimeIdentifierOsxArm64 : RuntimeIdentifierOsxX64;
            }
            else if(RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return RuntimeInformation.ProcessArchitecture == Architecture.Arm64 ? RuntimeIdentifierLinuxArm64 : RuntimeIdentifierLinuxX64;
            }

            // Platform is not supported
            return null;
        }

        /// <summary>
        /// Returns false without calling Windows for empty or missing directories. A non-zero
        /// cookie from AddDllDirectory counts as success.
        /// </summary>
        private static bool TryAddDllDirectory(string? dir)
        {
            if(string.IsNullOrEmpty(dir))
                return false;

            if(!Directory.Exists(dir))
                return false;

            return AddDllDirectory(dir!) != 0;
        }
        /// <summary>
        /// Returns true only when every dependency was found and opened. Any failure is caught and
        /// reported as false, so the caller tries the next folder.
        /// </summary>
        private static bool TryPreloadDependencies(string? dir)
        {
            if(string.IsNullOrEmpty(dir))
                return false;

            if(!Directory.Exists(dir))
                return false;

            try
            {
                PreloadDependenciesFromDirectory(dir!);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The flag value differs between macOS and Linux, so it is chosen at run time from the
        /// platform.
        /// </summary>
        private static void PreloadDependenciesFromDirectory(string nativeDir)
        {
            // Macos and Linux don't have the equivalent to AddDllDirectory, but
            // the have dlopen with the flag RTLD_NOW.
            // The dependencies are loaded up front so that the licensing library
            // finds them already loaded.

            var RTLD_NOW = 0;
            if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                RTLD_NOW = 10; // 10 on x64 and arm64
            else if(RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                RTLD_NOW = 258; // 258 on x64 and arm64

            foreach(var dependency in Dependencies)
            {
                var dependencyName = dependency.GetPlatformLibraryName();
                var dependencyPath = Path.Combine(nativeDir, dependencyName);
                // A missing file fails the whole folder before dlopen is tried for it.
                if(!File.Exists(dependencyPath))
                    throw new FileNotFoundException("Dependency library not found: " + dependencyPath);

                // A null handle from dlopen means the library could not be loaded, and this throws
                // so the folder is rejected.
                if(dlopen(dependencyPath, RTLD_NOW) == IntPtr.Zero)
                    throw new InvalidOperationException("Failed to load dependency library: " + dependencyPath);
            }
        }
        /// <summary>
        /// Dispatches to libSystem on macOS and libc on Linux, and throws on any other platform.
        /// </summary>
        private static IntPtr dlopen(string filename, int flags)
        {
            if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return dlopen_macos(filename, flags);

            if(RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                return dlopen_linux(filename, flags);

            throw new PlatformNotSupportedException("dlopen is only supported on macOS and Linux");
        }
    }
}
