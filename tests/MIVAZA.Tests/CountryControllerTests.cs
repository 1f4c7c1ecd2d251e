/*
 * Exercises the country endpoints as the admin client: plain CRUD on a country, uploading and
 * deleting an MFN sheet, replacing a correlation set by upload, and the statuses for missing,
 * non-positive and empty input. Spreadsheets are built in memory with Http.Sheet and sent as
 * multipart forms with Http.Form, so no files on disk are needed. The factory is kept alongside
 * the client so a test can query the database directly and confirm that deletes also remove child
 * rows.
 */
using System.Net;
using System.Net.Http.Json;
using MIVAZA.Models;

namespace MIVAZA.Tests;

public class CountryControllerTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;
    private readonly HttpClient _admin;

    public CountryControllerTests(ApiFactory factory)
    {
        _factory = factory;
        _admin = factory.Admin();
    }

    [Fact]
    public async Task CreatesGetsUpdatesAndDeletesACountry()
    {
        var created = await (await _admin.PostAsJsonAsync("api/v1/country",
            new { name = "Cambodia", name_Kh = "កម្ពុជា", code = "116", mediaId = 0, status = "active" })).Read<CountryResponse>();

        // Only the 204 status of the update is checked here; its effect shows in the following
        // GET, which must carry the new name, media id 2 and the admin's id 1 as updater.
        var update = await _admin.PutAsJsonAsync($"api/v1/country/{created.CountryId}",
            new { name = "Kingdom of Cambodia", name_Kh = "កម្ពុជា", code = "116", mediaId = 2, status = "active" });
        var read = await (await _admin.GetAsync($"api/v1/country/{created.CountryId}")).Read<CountryResponse>();
        var list = await (await _admin.GetAsync("api/v1/country")).Read<List<CountryResponse>>();
        var delete = await _admin.DeleteAsync($"api/v1/country/{created.CountryId}");

        Assert.Equal(HttpStatusCode.NoContent, update.StatusCode);
        Assert.Equal(("Kingdom of Cambodia", 2, 1), (read.Name, read.MediaId, read.UpdatedBy));
        Assert.Contains(list, c => c.CountryId == created.CountryId);
        Assert.Equal(HttpStatusCode.NoContent, delete.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.GetAsync($"api/v1/country/{created.CountryId}")).StatusCode);
    }

    [Fact]
    public async Task UploadsAnMfnSheetWithDigitOnlyCodesAndDeletesIt()
    {
        // The code cell mixes dots, a dash and a trailing letter; the upload must keep only the
        // digits, so 0101.21-00a is expected back as 01012100.
        var sheet = Http.Sheet(["Code", "Description", "Description_Kh", "Rate"], ["0101.21-00a", "Horses", "សេះ", "7%"]);

        var upload = await _admin.PostAsync("api/v1/country/mfn", Http.Form("MfnFile", sheet, ("CountryId", "3"), ("MfnVersion", "2024")));
        // Assert.Single fails unless country 3 has exactly one MFN version after the upload, and
        // that version's id is needed for the delete below.
        var version = Assert.Single(await (await _admin.GetAsync("api/v1/country/mfn/3")).Read<List<CountryMFN>>());
        var delete = await _admin.DeleteAsync($"api/v1/country/mfn/{version.CountryMFNId}");

        Assert.Equal(HttpStatusCode.OK, upload.StatusCode);
        Assert.Equal(("2024", 1), (version.MfnVersion, version.CreatedBy));
        var row = Assert.Single(version.CountyMFNData);
        Assert.Equal(("01012100", "Horses", "7%"), (row.Code, row.Description, row.Rate));
        Assert.Equal(HttpStatusCode.NoContent, delete.StatusCode);
        // Both checks must hold: the version list for country 3 is empty and the data table has no
        // rows at all, so deleting a version must also delete its rows.
        Assert.Empty(await (await _admin.GetAsync("api/v1/country/mfn/3")).Read<List<CountryMFN>>());
        Assert.Equal(0, _factory.Db(db => db.CountyMFNData.Count()));
    }

    [Fact]
    public async Task ACorrelationUploadReplacesTheEarlierSetReadingColumnsThreeAndFiveAndAFailedOneKeepsIt()
    {
        string[] header = ["No", "Chapter", "New HS Code", "Description", "Old HS Code"];
        // The first sheet has two full rows. The second has one full row, one without an old code
        // and one without a new code, so only its first row is expected to be stored.
        var first = Http.Sheet(header, ["1", "01", "0101.21", "Horses", "0101.10"], ["2", "01", "0101.29", "Other", "0101.90"]);
        var second = Http.Sheet(header, ["1", "01", "0102.21", "Cattle", "0102.10"], ["2", "01", "0102.29", "No old code", ""], ["3", "01", "", "No new code", "0102.90"]);

        await (await _admin.PostAsync("api/v1/country/correlation", Http.Form("MfnFile", first, ("CountryId", "4")))).Ok();
        await (await _admin.PostAsync("api/v1/country/correlation", Http.Form("MfnFile", second, ("CountryId", "4")))).Ok();
        // A body that is not a spreadsheet must fail with 500, and the set loaded by the second
        // upload must still be there afterwards.
        var notASheet = await _admin.PostAsync("api/v1/country/correlation", Http.Form("MfnFile", "no sheet"u8.ToArray(), ("CountryId", "4")));
        var set = await (await _admin.GetAsync("api/v1/country/correlation/4")).Read<List<CountryCorrelation>>();

        Assert.Equal(HttpStatusCode.InternalServerError, notASheet.StatusCode);
        var row = Assert.Single(set);
        // Column three gives the 2022 code and column five the 2017 code, with dots stripped:
        // 0102.21 becomes 010221 and 0102.10 becomes 010210. No rows from the first upload remain,
        // so an upload replaces the set rather than appending to it.
        Assert.Equal(("010221", "010210"), (row.HSCode2022, row.HSCode2017));
    }

    [Fact]
    public async Task AnswersUnknownIds404InvalidIds400AndAnEmptyCorrelationFile400()
    {
        // A complete body, so that PUT calls to a missing or zero id fail on the id rather than on
        // the body.
        var body = new { name = "X", name_Kh = "X", code = "1", mediaId = 0, status = "active" };

        Assert.Equal(HttpStatusCode.NotFound, (await _admin.GetAsync("api/v1/country/999")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.PutAsJsonAsync("api/v1/country/999", body)).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.DeleteAsync("api/v1/country/999")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.DeleteAsync("api/v1/country/mfn/999")).StatusCode);
        // Id 0 is refused with 400, while a positive id with no record gives 404.
        Assert.Equal(HttpStatusCode.BadRequest, (await _admin.GetAsync("api/v1/country/0")).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await _admin.PutAsJsonAsync("api/v1/country/0", body)).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await _admin.DeleteAsync("api/v1/country/0")).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await _admin.GetAsync("api/v1/country/mfn/0")).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await _admin.DeleteAsync("api/v1/country/mfn/0")).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await _admin.GetAsync("api/v1/country/correlation/0")).StatusCode);

        // An empty file part is rejected with 400 and a plain-text message, unlike the unreadable
        // sheet in the previous test, which fails with 500.
        var empty = await _admin.PostAsync("api/v1/country/correlation", Http.Form("MfnFile", [], ("CountryId", "4")));
        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        Assert.Equal("Excel file is required.", await empty.Content.ReadAsStringAsync());
    }
}
