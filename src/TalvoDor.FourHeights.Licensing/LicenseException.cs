namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// The license is not valid
    /// </summary>
    public class LicenseException : LicensingException
    {
        /// <summary>
        /// Derives from LicensingException, so handlers for the base also catch this.
        /// </summary>
        public LicenseException(string message) : base(message)
        {
        }
    }
}
