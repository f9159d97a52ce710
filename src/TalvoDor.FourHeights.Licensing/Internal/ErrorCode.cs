namespace TalvoDor.FourHeights.Licensing.Internal
{
    /// <summary>
    /// Error codes of the native library (Licensing_GetLastError)
    /// </summary>
    /// @private
    internal enum ErrorCode
    {
        ERR_SUCCESS = 0,
        ERR_NOT_SUPPORTED = 1,
        ERR_INVALID_OPERATION = 2,
        ERR_INVALID_ARGUMENT = 3,
        ERR_FILE_ACCESS = 4,
        ERR_GENERIC = 5,
        ERR_LICENSE = 6,
        ERR_UNKNOWN_FORMAT = 7,
        ERR_CORRUPT = 8,
        ERR_INCOMPATIBLE = 9,
        ERR_NOT_FOUND = 10,
    }
}
