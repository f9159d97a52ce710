/*
 * A marker attribute with no members; it may go on any target, only once, and derived types do not
 * inherit it.
 */
#nullable enable
using System;

namespace TalvoDor.FourHeights.Licensing.Internal
{
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    sealed class ExcludeFromDocsAttribute : Attribute
    {
    }
}
#nullable restore
