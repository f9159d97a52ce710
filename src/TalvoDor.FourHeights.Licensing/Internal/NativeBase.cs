/*
 * Base for the native licensing wrappers. Its static constructor loads the native libraries once
 * and registers uninitialization at process exit, so any derived type that touches this class gets
 * a loaded library first. Native calls report failure through a last-error code and message.
 * ThrowLastError reads both and turns them into a matching .NET exception through CreateException.
 * SharedLibrary builds the versioned shared-library file names used when dependencies are
 * preloaded on macOS and Linux.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace TalvoDor.FourHeights.Licensing.Internal
{
    /// <summary>
    /// Base class for library-resources with dispose functionality
    /// </summary>
    /// @private
    public abstract class NativeBase
    {
        /// <summary>
        /// Loads native libraries on the first use of the class
        /// </summary>
        [MethodImpl(MethodImplOptions.NoOptimization)]
        static NativeBase()
        {
            // Throws InvalidOperationException if no search folder works. The type initializer
            // then fails, and every later use of this class fails with it.
            NativeLibraryLoader.LoadNativeLibraries();

            // Pairs the initialization done while loading with Licensing_Uninitialize when the
            // process ends.
            AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
        }

        private static void OnProcessExit(object sender, EventArgs e)
        {
            Licensing_Uninitialize();
        }

        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        protected static extern void Licensing_Initialize();

        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        protected static extern void Licensing_Uninitialize();

        /// <summary>
        /// Dummy method that loads static constructor with native library initialization
        /// </summary>
        [MethodImpl(MethodImplOptions.NoOptimization)]
        internal static void Init()
        {
        }

        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        protected static extern int Licensing_GetLastError();
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern UIntPtr Licensing_GetLastErrorMessageW(StringBuilder? pBuffer, UIntPtr nBufferSize);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        internal static extern void Licensing_SetLastErrorW(int errorCode, [MarshalAs(UnmanagedType.LPWStr)] string errorMessage);

        /// <summary>
        /// Read fresh from the native library on each access, so it reflects the most recent
        /// failing native call.
        /// </summary>
        internal static int LastErrorCode => Licensing_GetLastError();
        internal static string? LastErrorMessage
        {
            get
            {
                // Uses a two-call pattern. The first call, with no buffer and size zero, returns
                // the required buffer size. A size of zero means there is no message, and null is
                // returned.
                var pBufferSize = Licensing_GetLastErrorMessageW(null, UIntPtr.Zero);
                if(pBufferSize == UIntPtr.Zero)
                    return default;

                var pBuffer = new StringBuilder((int)pBufferSize.ToUInt32());
                // The second call fills a StringBuilder whose capacity is the size reported by the
                // first call.
                Licensing_GetLastErrorMessageW(pBuffer, pBufferSize);
                return pBuffer.ToString();
            }
        }

        /// <summary>
        /// Maps a native error code to an exception type. ERR_SUCCESS gives null, or a generic
        /// Exception when allowSuccess is false. Codes not listed also give null, so callers throw
        /// nothing for them.
        /// </summary>
        protected static Exception? CreateException(int code, string message, bool allowSuccess = true)
        {
            switch (code)
            {
                case (int)ErrorCode.ERR_SUCCESS:
                    return allowSuccess ? null : new Exception("An unexpected error occurred");
                case (int)ErrorCode.ERR_NOT_SUPPORTED:
                    return new NotSupportedException(message);
                case (int)ErrorCode.ERR_INVALID_OPERATION:
                    return new InvalidOperationException(message);
                case (int)ErrorCode.ERR_INVALID_ARGUMENT:
                    return new ArgumentException(message);
                case (int)ErrorCode.ERR_FILE_ACCESS:
                    return new System.IO.IOException(message);
                case (int)ErrorCode.ERR_GENERIC:
                    return new GenericException(message);
                case (int)ErrorCode.ERR_LICENSE:
                    return new LicenseException(message);
                case (int)ErrorCode.ERR_UNKNOWN_FORMAT:
                    return new UnknownFormatException(message);
                case (int)ErrorCode.ERR_CORRUPT:
                    return new CorruptException(message);
                case (int)ErrorCode.ERR_INCOMPATIBLE:
                    return new IncompatibleException(message);
                case (int)ErrorCode.ERR_NOT_FOUND:
                    return new NotFoundException(message);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Throws an exception corresponding to Licensing_GetLastError() go via CreateException()
        /// <param name="allowSuccess">If false, ERR_SUCCESS will generate an exception</param>
        /// </summary>
        protected static void ThrowLastError(bool allowSuccess = true)
        {
            // The message is read after the code, and both describe the same most recent native
            // failure.
            var e = CreateException(Licensing_GetLastError(), LastErrorMessage!, allowSuccess);

            if (e is not null)
                throw e;
        }
    }

    /**
     * Library name and versioning scheme used on macOS and Linux
     */
    internal struct SharedLibrary
    {
        public string LibraryName { get; }
        public string? LibraryVersion { get; }

        public SharedLibrary(string libraryName) : this(libraryName, null) { }

        /**
         * @param libraryName the library name
         * @param libraryVersion the version string or null
         */
        public SharedLibrary(string libraryName, string? libraryVersion) {
            LibraryName = libraryName;
            LibraryVersion = libraryVersion;
        }

        /// <summary>
        /// Forms the file name from the name and the optional version. For example, ("heif", "1")
        /// gives libheif.1.dylib on macOS and libheif.so.1 on Linux, and without a version it gives
        /// libheif.dylib or libheif.so. Every other platform throws.
        /// </summary>
        public string GetPlatformLibraryName() {
            if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return $"lib{LibraryName}{(LibraryVersion is not null ? "." + LibraryVersion : "")}.dylib";
            if(RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                return $"lib{LibraryName}{(LibraryVersion is not null ? ".so." + LibraryVersion : ".so")}";

            throw new PlatformNotSupportedException("SharedLibrary is only supported on macOS and Linux");
        }
    }
}
