namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// The data is not compatible
    /// </summary>
    public class IncompatibleException : LicensingException
    {
        /// <summary>
        /// Derives from LicensingException, so catching that also catches this one.
        /// </summary>
        public IncompatibleException(string message) : base(message)
        {
        }
    }
}
