namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// The data is corrupt
    /// </summary>
    public class CorruptException : LicensingException
    {
        /// <summary>
        /// Derives from LicensingException, so catching that also catches this one.
        /// </summary>
        public CorruptException(string message) : base(message)
        {
        }
    }
}
