/*
 * Contract that turns version, system id, token and licence id into one header string.
 */
namespace TalvoDor.Client
{
    public interface IHeaderFactory
    {
        string CreateHeader(string version, string systemId, string token, string licenseId);
    }
}
