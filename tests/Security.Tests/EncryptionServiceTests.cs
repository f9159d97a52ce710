/*
 * Checks that EncryptionService carries a DTO through an opaque token and back unchanged, and that
 * Decode reports any tampered, truncated, foreign or empty token as a failed result with a message
 * instead of throwing.
 */
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Services;
using Xunit;

namespace Security.Tests;

public class EncryptionServiceTests
{
    private readonly EncryptionService _service = new();

    [Fact]
    public void DtoSurvivesEncodeAndDecode()
    {
        var dto = new ExportActivationDTO
        {
            LicenseId = 1042,
            LicenseKey = "1042-7HQX-K2LM",
            Action = OfflineActivationAction.Extend,
            Timestamp = new DateTime(2025, 1, 2, 3, 4, 5, DateTimeKind.Utc),
            TokenId = "t-1",
            ProductConsumptionList = [new ProductConsumptionData { Product = "ocr", Consumption = 7 }]
        };

        var token = _service.Encode(dto);
        var result = _service.Decode<ExportActivationDTO>(token);

        // The token must not show the licence key in plain text.
        Assert.DoesNotContain("1042-7HQX-K2LM", token);
        Assert.True(result.IsSuccess);
        Assert.Equal((1042, "1042-7HQX-K2LM", OfflineActivationAction.Extend, dto.Timestamp, "t-1"),
            (result.Value.LicenseId, result.Value.LicenseKey, result.Value.Action, result.Value.Timestamp, result.Value.TokenId));
        Assert.Equal(7, result.Value.ProductConsumptionList.Single().Consumption);
    }

    [Fact]
    public void ChangedOrForeignTokenFailsWithMessage()
    {
        var token = _service.Encode(new ImportDeactivationDTO { LicenseId = 1042, TokenId = "t-1" });
        // Swaps the first character, 'A' for 'B' and anything else for 'A', so the token always
        // differs in exactly one place.
        var changed = (token[0] == 'A' ? "B" : "A") + token[1..];

        // token[..^8] cuts off the last eight characters, so a truncated genuine token must fail
        // as well.
        foreach (var bad in new[] { changed, token[..^8], "not a token", Convert.ToBase64String(new byte[32]), "" })
        {
            var result = _service.Decode<ImportDeactivationDTO>(bad);
            Assert.False(result.IsSuccess);
            Assert.False(string.IsNullOrEmpty(result.ErrorMessage));
        }
    }
}
