using System;
using System.Runtime.InteropServices;

namespace TalvoDor.FourHeights.Licensing.Internal
{
    /// <summary>
    /// Base class for .Net-Objects that wrap native counterparts
    /// </summary>
    /// @private
    public abstract class NativeObject : NativeBase
    {
        private IntPtr handle = IntPtr.Zero;

        /// <summary>
        /// Init runs before the handle is stored. The wrapper takes over one native reference,
        /// which the finalizer releases.
        /// </summary>
        protected NativeObject(IntPtr handle)
        {
            Init();
            this.handle = handle;
        }

        /// <summary>
        /// Runs once per wrapper when it is collected. Every handle given to a constructor must
        /// therefore carry a reference of its own.
        /// </summary>
        ~NativeObject()
        {
            Licensing_Release(handle);
        }

        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern void Licensing_Release(IntPtr handle);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        internal static extern void Licensing_AddRef(IntPtr handle);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern bool Licensing_Equals(IntPtr handle, IntPtr handleOther);
        [DllImport("Licensing", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern int Licensing_GetHashCode(IntPtr handle);

        /// <summary>
        /// Returns the native pointer
        /// </summary>
        internal IntPtr Handle
        {
            // Throws for a zero handle, so native calls never receive a null pointer through this
            // property.
            get => handle == IntPtr.Zero ? throw new InvalidOperationException("NULL Pointer") : handle;
            set => handle = value;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object
        /// </summary>
        /// <param name="obj">A reference-type object or <c>null</c></param>
        /// <returns>
        /// A Boolean value indicating whether the current object and a specific NativeObject are equal
        /// based on the underlying native objects.
        /// </returns>
        public override bool Equals(object? obj)
        {
            // Reads the raw fields first, so a zero handle yields false rather than the getter's
            // exception. Equality is decided natively, so wrappers with different handles can
            // still compare equal.
            return obj is NativeObject nativeObj && handle != IntPtr.Zero && nativeObj.handle != IntPtr.Zero && Licensing_Equals(Handle, nativeObj.Handle);
        }

        /// <summary>
        /// Provides a hash function, for use in data structures like hashtables.
        /// </summary>
        /// <returns>Hashcode of the native object</returns>
        public override int GetHashCode()
        {
            // Matches Equals: a zero handle hashes to 0 and is never equal to anything.
            return handle != IntPtr.Zero ? Licensing_GetHashCode(Handle) : 0;
        }

        internal static void ReleaseHandle(IntPtr handle)
        {
            Licensing_Release(handle);
        }

        // Utility method to wrap an "optional" enumeration value, which is
        // a primitive value plus an additional flag indicating whether it
        // is set or not. By wrapping it into a one-element array in case it
        // is set and to `null` otherwise, it can be forwarded to the marshalling
        // utilities which can handle enums and arrays automatically. Furthermore,
        // passing an `Array` containing an `Enum` into the native code is very
        // convenient, e.g.:
        //
        //   IntPtr ipPage = IntPtr.Zero;
        //   Licensing_Document_GetPage(Handle, index,
        //       out ipPage, NullableToArray(visualContentType));
        //
        //   => bool Licensing_Document_GetPage(
        //          IntPtr handle, int index, out IntPtr ipPage,
        //          [MarshalAs(UnmanagedType.LPArray, SizeConst = 1)]
        //          VisualContentType[] pOptionalVisualContentType);
        internal static T[]? NullableToArray<T>(T? nullable) where T : struct
        {
            if (!nullable.HasValue)
            {
                return null;
            }
            return new T[] { nullable.Value };
        }
    }
}
