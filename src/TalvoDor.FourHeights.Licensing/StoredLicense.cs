/*
 * Wraps a native handle to a license stored on the local system. It exposes the license data and
 * the activation state, plus online activation, deactivation, update and removal, and
 * external-request variants that write a request to a caller-supplied stream. Each member passes
 * Handle to the native library, which throws if the handle is zero. A native failure shows up as
 * false or a null handle, and then ThrowLastError(false) raises the matching exception, even when
 * the recorded code is success.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using TalvoDor.FourHeights.Licensing.Internal;

namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// A license that is stored on the local system
    /// </summary>
    public class StoredLicense : NativeObject
    {
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr Licensing_StoredLicense_GetLicense(IntPtr handle);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern bool Licensing_StoredLicense_IsActivated(IntPtr handle);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern bool Licensing_StoredLicense_ActivateW(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] string comment, [MarshalAs(UnmanagedType.LPWStr)] string proxyUrl);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern bool Licensing_StoredLicense_DeactivateW(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] string proxyUrl);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern bool Licensing_StoredLicense_UpdateW(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] string proxyUrl);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr Licensing_StoredLicense_StartExternalActivationW(IntPtr handle, in NativeStreamDescriptor request, [MarshalAs(UnmanagedType.LPWStr)] string comment);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern bool Licensing_StoredLicense_StartExternalDeactivation(IntPtr handle, in NativeStreamDescriptor request);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr Licensing_StoredLicense_StartExternalUpdate(IntPtr handle, in NativeStreamDescriptor request);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern bool Licensing_StoredLicense_Remove(IntPtr handle);

        internal StoredLicense(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Wraps the handle without calling AddRef. The new wrapper releases it when finalized
        /// through NativeObject.
        /// </summary>
        internal static StoredLicense CreateDynamicObject(IntPtr handle)
        {
            return new StoredLicense(handle);
        }

        /// <summary>
        /// The license data of this stored license
        /// </summary>
        public License License
        {
            get
            {
                // Each read creates a new License wrapper around the handle the native library
                // returns.
                var licenseHandle = Licensing_StoredLicense_GetLicense(Handle);
                // A null license handle always throws. Passing false makes a leftover success code
                // throw a generic Exception instead of returning a wrapper around null.
                if (licenseHandle == IntPtr.Zero)
                    ThrowLastError(false);
                return License.CreateDynamicObject(licenseHandle);
            }
        }

        /// <summary>
        /// Whether the license is activated on this system
        /// </summary>
        public bool IsActivated
        {
            get
            {
                // Here false is ambiguous, because it may mean either not activated or failed.
                var isActivated = Licensing_StoredLicense_IsActivated(Handle);
                // Passing true means a last error of success lets false be returned. Any other
                // error code that CreateException maps throws instead.
                if (!isActivated)
                    ThrowLastError(true);
                return isActivated;
            }
        }

        public void Activate(string comment, string proxyUrl)
        {
            // The native call returns false on failure. The strings are passed as UTF-16 pointers.
            if (!Licensing_StoredLicense_ActivateW(Handle, comment, proxyUrl))
                ThrowLastError(false);
        }

        public void Deactivate(string proxyUrl)
        {
            if (!Licensing_StoredLicense_DeactivateW(Handle, proxyUrl))
                ThrowLastError(false);
        }

        public void Update(string proxyUrl)
        {
            if (!Licensing_StoredLicense_UpdateW(Handle, proxyUrl))
                ThrowLastError(false);
        }

        public Completion StartExternalActivation(Stream request, string comment)
        {
            // Checked before building the descriptor, so a null stream gives ArgumentNullException
            // rather than a native error.
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // The descriptor makes the .NET stream available to the native call, which writes the
            // activation request into it.
            var requestDescriptor = new NativeStreamDescriptor(request);
            // Passed with in, so the native side receives a reference to this local descriptor,
            // which lives only for the duration of the call.
            var completionHandle = Licensing_StoredLicense_StartExternalActivationW(Handle, in requestDescriptor, comment);
            if (completionHandle == IntPtr.Zero)
                ThrowLastError(false);
            // The returned Completion wraps the handle that continues the external activation.
            return Completion.CreateDynamicObject(completionHandle);
        }

        public void StartExternalDeactivation(Stream request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var requestDescriptor = new NativeStreamDescriptor(request);
            // Unlike activation and update, external deactivation returns only a success flag,
            // with no Completion.
            if (!Licensing_StoredLicense_StartExternalDeactivation(Handle, in requestDescriptor))
                ThrowLastError(false);
        }

        public Completion StartExternalUpdate(Stream request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var requestDescriptor = new NativeStreamDescriptor(request);
            // On success this returns a Completion that continues the external update.
            var completionHandle = Licensing_StoredLicense_StartExternalUpdate(Handle, in requestDescriptor);
            if (completionHandle == IntPtr.Zero)
                ThrowLastError(false);
            return Completion.CreateDynamicObject(completionHandle);
        }

        public void Remove()
        {
            // The native call returns false on failure. This wrapper keeps its handle after
            // removal.
            if (!Licensing_StoredLicense_Remove(Handle))
                ThrowLastError(false);
        }
    }
}
