/*
 * Consume result: total, remaining and overconsumption figures, plus the caller's token.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Models.V1;

public class ConsumeResponse
{
    public int Total { get; set; }
    public int Remaining { get; set; }
    public int Overconsumption { get; set; }
    public string Token { get; set; }
}
