using System.IO;
using System.Runtime.InteropServices;

namespace TalvoDor.FourHeights.Licensing.Internal
{
    /// <summary>
    /// Native view of a .Net stream
    /// </summary>
    /// @private
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeStreamDescriptor
    {
        public NativeStreamDescriptor(Stream stream)
        {
        }
    }
}
