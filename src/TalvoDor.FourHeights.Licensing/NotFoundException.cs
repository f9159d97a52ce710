namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// The item was not found
    /// </summary>
    public class NotFoundException : LicensingException
    {
        /// <summary>
        /// Derives from LicensingException, so handlers for the base also catch this.
        /// </summary>
        public NotFoundException(string message) : base(message)
        {
        }
    }
}
