namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// An unspecified error
    /// </summary>
    public class GenericException : LicensingException
    {
        /// <summary>
        /// Derives from LicensingException, so catching that also catches this one.
        /// </summary>
        public GenericException(string message) : base(message)
        {
        }
    }
}
