using System;
using System.Runtime.Serialization;

namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// Base of the errors of the native licensing library
    /// </summary>
    [Serializable]
    public class LicensingException : Exception
    {
        public LicensingException(string message) : base(message)
        {
        }

        /// <summary>
        /// Lets the [Serializable] base rebuild the exception when it is deserialized.
        /// </summary>
        protected LicensingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
