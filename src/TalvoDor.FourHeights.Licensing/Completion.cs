using System;
using TalvoDor.FourHeights.Licensing.Internal;

namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// An external activation or update that is waiting for its response
    /// </summary>
    public class Completion : NativeObject
    {
        internal Completion(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Factory form of the constructor, for code that builds wrappers from a raw handle.
        /// </summary>
        internal static Completion CreateDynamicObject(IntPtr handle)
        {
            return new Completion(handle);
        }
    }
}
