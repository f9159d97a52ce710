/*
 * Holds the largest value of a pointer-sized unsigned integer in this process: the 32-bit maximum
 * when UIntPtr is 4 bytes wide, otherwise the 64-bit maximum.
 */
using System;

namespace TalvoDor.FourHeights.Licensing.Internal
{
    /// @private
    internal static class Constants
    {
        public static readonly ulong MaxUIntPtrValue = UIntPtr.Size == 4 ? 0xffffffff : 0xffffffffffffffff;
    }
}
