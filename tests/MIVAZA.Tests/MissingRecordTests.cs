using System.Net;
using System.Net.Http.Json;

namespace MIVAZA.Tests;

public class MissingRecordTests : IClassFixture<ApiFactory>
{
    private readonly HttpClient _admin;

    public MissingRecordTests(ApiFactory factory) => _admin = factory.Admin();

    [Fact]
    public async Task UpdatingAMissingTypeLanguagePsrRecordOrLinkAnswers404()
    {
        var type = await _admin.PutAsJsonAsync("api/v1/ftatypes/999", new { name = "X", status = "active" });
        var language = await _admin.PutAsJsonAsync("api/v1/language/languages/999", new { name = "X", code = "x", status = "active" });
        var psr = await _admin.PutAsJsonAsync("api/v1/psr/999", new { name = "X", abbreviation = "X", description = "X", status = "active" });
        var link = await _admin.PutAsJsonAsync("api/v1/ftacountry/999", new { calrazoId = 1, countryId = 1, comodityClassification = "HS", mfnRate = "0" });

        Assert.All([type, language, psr, link], response => Assert.Equal(HttpStatusCode.NotFound, response.StatusCode));
    }
}
