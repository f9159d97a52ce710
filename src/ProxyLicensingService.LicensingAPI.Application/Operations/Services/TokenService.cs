/*
 * Wraps HeaderFactory.CreateRandomToken behind ITokenService so services get request tokens
 * through an injectable interface.
 */
using TalvoDor.Client;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services
{
    public class TokenService : ITokenService
    {
        public string CreateRandomToken(int length)
        {
            return HeaderFactory.CreateRandomToken(length);
        }
    }
}
