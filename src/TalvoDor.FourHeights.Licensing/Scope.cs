namespace TalvoDor.FourHeights.Licensing
{
    /// <summary>
    /// The scope of a system fingerprint
    /// </summary>
    public enum Scope
    {
        /// <summary>
        /// The operating system installation
        /// </summary>
        Os = 0,
    }
}
