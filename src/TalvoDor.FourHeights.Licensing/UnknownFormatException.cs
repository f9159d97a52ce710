/*
 * An exception for data whose format is not recognized. NativeBase.CreateException creates it for
 * ERR_UNKNOWN_FORMAT, using the native last-error message.
 */
using System;
using System.Runtime.Serialization;

namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// The format is not known
    /// </summary>
    [Serializable]
    public class UnknownFormatException : LicensingException
    {
        public UnknownFormatException(string message) : base(message)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, matching the Serializable attribute.
        /// </summary>
        protected UnknownFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
