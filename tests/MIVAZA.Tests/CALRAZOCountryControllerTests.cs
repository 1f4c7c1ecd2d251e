/*
 * Drives the agreement-country link endpoints end to end as the admin client. One agreement is
 * created and two countries are linked to it. The links are then listed in descending country
 * order, and one link is updated, read back, deleted and looked up again. Each step uses ids from
 * earlier responses, so the calls must run in this order.
 */
using System.Net;
using System.Net.Http.Json;
using MIVAZA.Models;

namespace MIVAZA.Tests;

public class CALRAZOCountryControllerTests : IClassFixture<ApiFactory>
{
    private readonly HttpClient _admin;

    public CALRAZOCountryControllerTests(ApiFactory factory) => _admin = factory.Admin();

    [Fact]
    public async Task CreatesGetsListsUpdatesAndDeletesAgreementCountryLinks()
    {
        var agreement = await (await _admin.PostAsJsonAsync("api/v1/calrazo",
            new { abbreviation = "AKFTA", name = "Korea", status = "active", details = "{}" })).Read<CALRAZO>();
        // Local helper that posts a link for the given country under the agreement created above;
        // every other field is fixed, so the two links differ only in country.
        async Task<CALRAZOCountryModel> Link(int countryId) =>
            await (await _admin.PostAsJsonAsync("api/v1/ftacountry",
                new { calrazoId = agreement.CALRAZOId, countryId, effectiveDate = "2024-01-01", comodityClassification = "HS2017", mfnRate = "5" })).Read<CALRAZOCountryModel>();
        var link = await Link(4);
        await Link(9);

        // The list asks only for this agreement's links; with countries 4 and 9 and DESC ordering,
        // the expected order is 9 then 4.
        var listed = await (await _admin.PostAsJsonAsync("api/v1/ftacountry/list",
            new { calrazoId = agreement.CALRAZOId, numOfItem = 10, pageNumber = 1, orderBy = "CountryId", orderDirection = "DESC" })).Read<List<CALRAZOCountryModel>>();
        await (await _admin.PutAsJsonAsync($"api/v1/ftacountry/{link.CalrazoCountryId}",
            new { calrazoId = agreement.CALRAZOId, countryId = 4, effectiveDate = "2025-01-01", comodityClassification = "HS2022", mfnRate = "0" })).Ok();
        var read = await (await _admin.GetAsync($"api/v1/ftacountry/{link.CalrazoCountryId}")).Read<CALRAZOCountryModel>();
        var delete = await _admin.DeleteAsync($"api/v1/ftacountry/{link.CalrazoCountryId}");

        Assert.Equal([9, 4], listed.Select(l => l.CountryId));
        // The update changed the date, classification and rate, so the re-read must show all three
        // new values; only the year of the date is compared.
        Assert.Equal(("HS2022", "0", 2025), (read.ComodityClassification, read.MfnRate, read.EffectiveDate.Year));
        Assert.Equal(HttpStatusCode.NoContent, delete.StatusCode);
        // A second GET after the delete must find nothing, showing that the row was removed and
        // the delete did more than answer 204.
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.GetAsync($"api/v1/ftacountry/{link.CalrazoCountryId}")).StatusCode);
    }
}
