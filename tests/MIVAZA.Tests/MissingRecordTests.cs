/*
 * Checks the error answers for records that don't exist and for ids that can't be valid, across
 * the agreement, type, language, PSR, link, media and country endpoints. No test here creates
 * anything, so the lists stay empty and every id is missing. The expected statuses therefore don't
 * depend on the order the tests run in.
 */
using System.Net;
using System.Net.Http.Json;

namespace MIVAZA.Tests;

/// <summary>Calls on records that don't exist; nothing in this class writes, so its database stays empty.</summary>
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
        // Each body fills in its fields, so the answer turns on the missing id 999.
        var link = await _admin.PutAsJsonAsync("api/v1/ftacountry/999", new { calrazoId = 1, countryId = 1, comodityClassification = "HS", mfnRate = "0" });

        Assert.All([type, language, psr, link], response => Assert.Equal(HttpStatusCode.NotFound, response.StatusCode));
    }

    [Fact]
    public async Task TheListsThatAnswer404WhenEmptyDoSo()
    {
        // Only these lists are expected to answer 404 when empty; list endpoints not named here
        // are not held to that.
        foreach (var url in new[] { "api/v1/ftatypes", "api/v1/language/languages", "api/Media", "api/v1/psr", "api/v1/country" })
        {
            // The URL is placed in both compared tuples so a failure message names the endpoint
            // that answered wrongly.
            Assert.Equal((url, HttpStatusCode.NotFound), (url, (await _admin.GetAsync(url)).StatusCode));
        }
    }

    [Fact]
    public async Task IdsOfZeroOrBelowAreRefusedWhereTheActionChecksThem()
    {
        // The roo GET is given -1 rather than 0, so negative ids are covered as well as zero.
        string[] gets = ["api/v1/calrazo/0", "api/v1/calrazo/psr/0", "api/v1/calrazo/trs/0", "api/v1/calrazo/roo/-1", "api/v1/calrazo/roo/calrazo/0",
            "api/v1/ftacountry/0", "api/v1/ftatypes/0", "api/v1/language/languages/0", "api/Media/0", "api/Media/0/url", "api/v1/psr/0"];
        string[] deletes = ["api/v1/calrazo/0", "api/v1/calrazo/psr/0", "api/v1/calrazo/trs/0", "api/v1/calrazo/roo/0",
            "api/v1/ftacountry/0", "api/v1/ftatypes/0", "api/v1/language/languages/0", "api/Media/0", "api/v1/psr/0"];

        foreach (var url in gets)
        {
            Assert.Equal(("GET " + url, HttpStatusCode.BadRequest), ("GET " + url, (await _admin.GetAsync(url)).StatusCode));
        }
        foreach (var url in deletes)
        {
            Assert.Equal(("DELETE " + url, HttpStatusCode.BadRequest), ("DELETE " + url, (await _admin.DeleteAsync(url)).StatusCode));
        }
    }
}
