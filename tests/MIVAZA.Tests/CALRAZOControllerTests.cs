/*
 * Drives the agreement endpoints end to end: create, read, ordered listing, update and delete of
 * agreements, PSR and TRS sheet uploads, rules of origin, and the removal of child rows when an
 * agreement is deleted. The helpers post JSON bodies or multipart forms through one Admin client,
 * and the sheets are built in memory. All tests in the class share one ApiFactory and therefore
 * one database. That is why assertions filter by id or name prefix instead of expecting empty
 * tables.
 */
using System.Net;
using System.Net.Http.Json;
using MIVAZA.Models;

namespace MIVAZA.Tests;

public class CALRAZOControllerTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;
    /// <summary>
    /// One Admin client, reused by every helper and test in an instance.
    /// </summary>
    private readonly HttpClient _admin;

    public CALRAZOControllerTests(ApiFactory factory)
    {
        _factory = factory;
        _admin = factory.Admin();
    }

    /// <summary>
    /// Creates an agreement of type 1, using the given name as its abbreviation too.
    /// </summary>
    private async Task<CALRAZO> CreateAgreement(string name) =>
        await (await _admin.PostAsJsonAsync("api/v1/calrazo",
            new { calrazoTypeId = 1, abbreviation = name, name, status = "active", details = "{}" })).Read<CALRAZO>();

    /// <summary>
    /// Links the agreement to country 3; the returned CalrazoCountryId is what the TRS upload and
    /// lookup use.
    /// </summary>
    private async Task<CALRAZOCountryModel> CreateLink(int calrazoId) =>
        await (await _admin.PostAsJsonAsync("api/v1/ftacountry",
            new { calrazoId, countryId = 3, effectiveDate = "2024-01-01", comodityClassification = "HS2022", mfnRate = "5" })).Read<CALRAZOCountryModel>();

    /// <summary>
    /// Multipart form with the sheet under PsrFile, version v1 and status active.
    /// </summary>
    private Task<HttpResponseMessage> UploadPsr(int calrazoId, byte[] sheet) =>
        _admin.PostAsync("api/v1/calrazo/psr", Http.Form("PsrFile", sheet, ("CalrazoId", $"{calrazoId}"), ("Status", "active"), ("PSRVersion", "v1")));

    private Task<HttpResponseMessage> UploadTrs(int calrazoId, int calrazoCountryId, byte[] sheet) =>
        _admin.PostAsync("api/v1/calrazo/trs", Http.Form("TrsFile", sheet,
            ("CalrazoId", $"{calrazoId}"), ("CALRAZOCountryId", $"{calrazoCountryId}"), ("TRSVersion", "2024"), ("Status", "Active")));

    /// <summary>
    /// Header row then two data rows. The first code is written with dots, a dash and a letter so
    /// the digit-only rule can be checked: 01.01-a should come back as 0101.
    /// </summary>
    private static readonly byte[] PsrSheet = Http.Sheet(["Code", "Description", "PSR"], ["01.01-a", "Horses", "WO"], ["0102", "Cattle", "CTH"]);
    /// <summary>
    /// The columns after the descriptions are rate columns named by year, and the one with a blank
    /// header is expected to be dropped. The code AB-12.3 should be stored as AB123, keeping only
    /// letters and digits.
    /// </summary>
    private static readonly byte[] TrsSheet = Http.Sheet(["HS Code", "Description", "Description_Kh", "2024", "", "2025"], ["AB-12.3", "Horses", "សេះ", "5", "dropped", "0"]);

    [Fact]
    public async Task CreatesGetsListsDeletesAndUpdatesAnAgreementFromABodyWithoutItsId()
    {
        var created = await CreateAgreement("Regional");

        // The body carries no id; the route id alone selects the agreement.
        var update = await _admin.PutAsJsonAsync($"api/v1/calrazo/{created.CALRAZOId}",
            new { abbreviation = "RCEP", name = "Regional Comprehensive", status = "active", details = "{\"year\":2022}" });
        var read = await (await _admin.GetAsync($"api/v1/calrazo/{created.CALRAZOId}")).Read<CALRAZO>();
        // A large page size keeps the new agreement on the first page among rows left by other
        // tests in the shared database.
        var list = await (await _admin.PostAsJsonAsync("api/v1/calrazo/list", new { numOfItem = 100, pageNumber = 1 })).Read<List<CALRAZO>>();
        var delete = await _admin.DeleteAsync($"api/v1/calrazo/{created.CALRAZOId}");

        Assert.Equal(HttpStatusCode.OK, update.StatusCode);
        Assert.Equal(("RCEP", "Regional Comprehensive", "{\"year\":2022}"), (read.Abbreviation, read.Name, read.Details));
        Assert.Contains(list, f => f.CALRAZOId == created.CALRAZOId);
        Assert.Equal(HttpStatusCode.NoContent, delete.StatusCode);
        // After the delete, a read of the same id must give 404.
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.GetAsync($"api/v1/calrazo/{created.CALRAZOId}")).StatusCode);
    }

    [Fact]
    public async Task ListsAgreementsOrderedByTheNamedColumnInEitherDirection()
    {
        foreach (var name in new[] { "Order B", "Order A", "Order C" })
        {
            await CreateAgreement(name);
        }

        // Keeps only the three names created here, since the shared database holds other
        // agreements.
        async Task<string[]> Names(string direction) =>
            (await (await _admin.PostAsJsonAsync("api/v1/calrazo/list",
                new { numOfItem = 100, pageNumber = 1, orderBy = "Name", orderDirection = direction })).Read<List<CALRAZO>>())
            .Select(f => f.Name).Where(n => n.StartsWith("Order ")).ToArray();

        Assert.Equal(["Order A", "Order B", "Order C"], await Names("asc"));
        Assert.Equal(["Order C", "Order B", "Order A"], await Names("desc"));
    }

    [Fact]
    public async Task UploadsGetsAndDeletesAPsrSheetWithDigitOnlyCodes()
    {
        var agreement = await CreateAgreement("PSR sheet");

        await (await UploadPsr(agreement.CALRAZOId, PsrSheet)).Ok();
        // One upload should make exactly one PSR version, with its rows nested in FTAPSRData.
        var psr = Assert.Single(await (await _admin.GetAsync($"api/v1/calrazo/psr/{agreement.CALRAZOId}")).Read<List<FTAPSR>>());
        var delete = await _admin.DeleteAsync($"api/v1/calrazo/psr/{psr.FTAPSRId}");

        Assert.Equal(("v1", "active"), (psr.PSRVersion, psr.Status));
        // Trace: 01.01-a loses its dots, dash and letter, leaving 0101, and 0102 is already all
        // digits.
        Assert.Equal([("0101", "Horses", "WO"), ("0102", "Cattle", "CTH")], psr.FTAPSRData.Select(d => (d.Code, d.Description, d.PSR)));
        Assert.Equal(HttpStatusCode.NoContent, delete.StatusCode);
        // Deleting the only version leaves the agreement with none, and the read then answers 404
        // rather than an empty list.
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.GetAsync($"api/v1/calrazo/psr/{agreement.CALRAZOId}")).StatusCode);
    }

    [Fact]
    public async Task APsrUploadForAnUnknownAgreementIs404AndWritesNothing()
    {
        var upload = await UploadPsr(9999, PsrSheet);

        Assert.Equal(HttpStatusCode.NotFound, upload.StatusCode);
        // The database is counted directly, so any row written before the 404 would be caught.
        Assert.Equal(0, _factory.Db(db => db.FTAPSR.Count(p => p.CALRAZOId == 9999)));
    }

    [Fact]
    public async Task UploadsGetsAndDeletesATrsScheduleKeepingLettersAndTheRateColumns()
    {
        var agreement = await CreateAgreement("TRS schedule");
        var link = await CreateLink(agreement.CALRAZOId);

        await (await UploadTrs(agreement.CALRAZOId, link.CalrazoCountryId, TrsSheet)).Ok();
        // TRS versions are fetched by the link id, not the agreement id.
        var schedule = Assert.Single(await (await _admin.GetAsync($"api/v1/calrazo/trs/{link.CalrazoCountryId}")).Read<List<CALRAZOCountryTRSResponse>>());
        var delete = await _admin.DeleteAsync($"api/v1/calrazo/trs/{schedule.CALRAZOCountryTRSId}");

        // The test expects CreatedBy 1 for calls made through the Admin() client.
        Assert.Equal(("2024", "Active", 1), (schedule.TRSVersion, schedule.Status, schedule.CreatedBy));
        var row = Assert.Single(schedule.CALRAZOCountryTRSData);
        Assert.Equal(("AB123", "Horses", "សេះ"), (row.Code, row.Description, row.Description_Kh));
        // Only the 2024 and 2025 headers reach TRSJson, with their values kept as strings; the
        // blank-header column holding dropped is left out.
        Assert.Equal("{\"2024\":\"5\",\"2025\":\"0\"}", row.TRSJson);
        Assert.Equal(HttpStatusCode.NoContent, delete.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.GetAsync($"api/v1/calrazo/trs/{link.CalrazoCountryId}")).StatusCode);
    }

    [Fact]
    public async Task ATrsUploadRefusesAnEmptyFileThenChecksTheAgreementThenTheLink()
    {
        var agreement = await CreateAgreement("TRS checks");
        var link = await CreateLink(agreement.CALRAZOId);

        // The empty file is refused with 400 even though the agreement and link both exist, so
        // this check runs first.
        var empty = await UploadTrs(agreement.CALRAZOId, link.CalrazoCountryId, []);
        // Both ids are unknown here, and the expected message names the agreement, so the
        // agreement is checked before the link.
        var noAgreement = await UploadTrs(9999, 9999, TrsSheet);
        var noLink = await UploadTrs(agreement.CALRAZOId, 9999, TrsSheet);

        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        Assert.Equal((HttpStatusCode.NotFound, "CALRAZO with ID 9999 does not exist."), (noAgreement.StatusCode, await noAgreement.Content.ReadAsStringAsync()));
        Assert.Equal((HttpStatusCode.NotFound, "CALRAZOCountry with ID 9999 does not exist."), (noLink.StatusCode, await noLink.Content.ReadAsStringAsync()));
        // None of the three rejected uploads may leave a TRS row for this agreement.
        Assert.Equal(0, _factory.Db(db => db.FTATRS.Count(t => t.CALRAZOId == agreement.CALRAZOId)));
    }

    [Fact]
    public async Task AddsUpdatesGetsListsAndDeletesRulesOfOrigin()
    {
        var agreement = await CreateAgreement("Rules");

        var added = await (await _admin.PostAsJsonAsync("api/v1/calrazo/roo",
            new { calrazoId = agreement.CALRAZOId, questionText = "Wholly obtained?", languageId = 1 })).Read<RooListResponse>();
        var updated = await (await _admin.PutAsJsonAsync($"api/v1/calrazo/roo/{added.RooId}",
            new { calrazoId = agreement.CALRAZOId, questionText = "Wholly obtained here?", nextQuestionIdYes = 7, languageId = 1 })).Read<RooListResponse>();
        var read = await (await _admin.GetAsync($"api/v1/calrazo/roo/{added.RooId}")).Read<RooListResponse>();
        var list = await (await _admin.GetAsync($"api/v1/calrazo/roo/calrazo/{agreement.CALRAZOId}")).Read<List<RooListResponse>>();
        var delete = await _admin.DeleteAsync($"api/v1/calrazo/roo/{added.RooId}");

        Assert.Equal(("Wholly obtained here?", 7), (updated.QuestionText, updated.NextQuestionIdYes));
        Assert.Equal(("Wholly obtained here?", 7), (read.QuestionText, read.NextQuestionIdYes));
        Assert.Equal(added.RooId, Assert.Single(list).RooId);
        Assert.Equal(HttpStatusCode.NoContent, delete.StatusCode);
        // Once the rule is deleted, both reading and updating it answer 404, and adding a rule to
        // an unknown agreement answers 404 too.
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.GetAsync($"api/v1/calrazo/roo/{added.RooId}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.PutAsJsonAsync($"api/v1/calrazo/roo/{added.RooId}", new { questionText = "?" })).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _admin.PostAsJsonAsync("api/v1/calrazo/roo", new { calrazoId = 9999, questionText = "?" })).StatusCode);
    }

    [Fact]
    public async Task DeletingAnAgreementRemovesItsRulesOfOriginPsrAndTrsRows()
    {
        var agreement = await CreateAgreement("Cascade");
        var link = await CreateLink(agreement.CALRAZOId);
        await (await _admin.PostAsJsonAsync("api/v1/calrazo/roo", new { calrazoId = agreement.CALRAZOId, questionText = "?" })).Ok();
        await (await UploadPsr(agreement.CALRAZOId, PsrSheet)).Ok();
        await (await UploadTrs(agreement.CALRAZOId, link.CalrazoCountryId, TrsSheet)).Ok();
        // Ids are collected before the delete because the data rows are found by their parent
        // FTAPSRId or FTATRSId, not by agreement.
        var psrIds = _factory.Db(db => db.FTAPSR.Where(p => p.CALRAZOId == agreement.CALRAZOId).Select(p => p.FTAPSRId).ToList());
        var trsIds = _factory.Db(db => db.FTATRS.Where(t => t.CALRAZOId == agreement.CALRAZOId).Select(t => t.FTATRSId).ToList());

        await (await _admin.DeleteAsync($"api/v1/calrazo/{agreement.CALRAZOId}")).Ok();

        // Exactly one PSR version and one TRS version existed, so the zero counts below show real
        // removal and not an empty start.
        Assert.Equal((1, 1), (psrIds.Count, trsIds.Count));
        Assert.Equal((0, 0, 0, 0, 0), _factory.Db(db => (
            db.RulesOfOrigin.Count(r => r.CalrazoId == agreement.CALRAZOId),
            db.FTAPSR.Count(p => psrIds.Contains(p.FTAPSRId)),
            db.FTAPSRData.Count(d => psrIds.Contains(d.FTAPSRId)),
            db.FTATRS.Count(t => trsIds.Contains(t.FTATRSId)),
            db.FTATRSData.Count(d => trsIds.Contains(d.FTATRSId)))));
    }
}
