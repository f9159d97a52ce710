/*
 * Wraps a native license object from the "Licensing" library. The public constructor creates it
 * from a license key string, and Id and ComputeSystemFingerprint query it through the handle held
 * by NativeObject. Zero is the failure signal from every native call here: a zero handle, id or
 * buffer size leads to ThrowLastError.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using TalvoDor.FourHeights.Licensing.Internal;

namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// The data of a license key
    /// </summary>
    public class License : NativeObject
    {
        /// <summary>
        /// Every import uses the stdcall convention with UTF-16 strings, which the W-suffixed entry
        /// points take.
        /// </summary>
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr Licensing_License_NewW([MarshalAs(UnmanagedType.LPWStr)] string licenseKey);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern int Licensing_License_GetId(IntPtr handle);
        /// <summary>
        /// Takes an optional buffer and its size and returns a size, so the same entry point serves
        /// both the size query and the copy.
        /// </summary>
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern UIntPtr Licensing_License_ComputeSystemFingerprintW(IntPtr handle, Scope scope, StringBuilder? pBuffer, UIntPtr nBufferSize);

        public License(string licenseKey) : base(New(licenseKey))
        {
        }

        internal License(IntPtr handle) : base(handle)
        {
        }

        internal static License CreateDynamicObject(IntPtr handle)
        {
            return new License(handle);
        }

        /// <summary>
        /// Called as the base-constructor argument, so the native object is created before
        /// NativeObject receives its handle.
        /// </summary>
        private static IntPtr New(string licenseKey)
        {
            // The native libraries must be loaded before the first native call
            Init();
            var handle = Licensing_License_NewW(licenseKey);
            if (handle == IntPtr.Zero)
                ThrowLastError(false);
            return handle;
        }

        /// <summary>
        /// The license id
        /// </summary>
        public int Id
        {
            get
            {
                var id = Licensing_License_GetId(Handle);
                // Zero is the native failure value for the id.
                if (id == 0)
                    ThrowLastError(true);
                return id;
            }
        }

        /// <summary>
        /// The fingerprint of this system in the given scope
        /// </summary>
        public string ComputeSystemFingerprint(Scope scope)
        {
            // First call, with no buffer and size zero, asks for the size the fingerprint needs.
            // Example: if it returns 33, a StringBuilder of capacity 33 is passed with size 33 in
            // the second call.
            var pBufferSize = Licensing_License_ComputeSystemFingerprintW(Handle, scope, null, UIntPtr.Zero);
            if (pBufferSize == UIntPtr.Zero)
                ThrowLastError(false);

            var pBuffer = new StringBuilder((int)pBufferSize.ToUInt32());
            // The second call's return value is not checked; the buffer's contents become the
            // result.
            Licensing_License_ComputeSystemFingerprintW(Handle, scope, pBuffer, pBufferSize);
            return pBuffer.ToString();
        }
    }
}
