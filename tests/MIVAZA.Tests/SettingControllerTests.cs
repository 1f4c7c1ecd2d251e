/*
 * Checks the key-value settings endpoints. POST adds one setting, and PUT takes an array, updating
 * keys that exist and adding the rest. GET returns all settings, which the Settings helper turns
 * into a key-to-value dictionary. Both tests share the fixture's database, so they use different
 * keys.
 */
using System.Net;
using System.Net.Http.Json;
using MIVAZA.Models;

namespace MIVAZA.Tests;

public class SettingControllerTests : IClassFixture<ApiFactory>
{
    private readonly HttpClient _admin;

    public SettingControllerTests(ApiFactory factory) => _admin = factory.Admin();

    /// <summary>
    /// ToDictionary throws on a repeated key, so this also fails if the list returns the same key
    /// twice.
    /// </summary>
    private async Task<Dictionary<string, string>> Settings() =>
        (await (await _admin.GetAsync("api/v1/setting")).Read<List<SettingModel>>()).ToDictionary(s => s.Key, s => s.Value);

    [Fact]
    public async Task AddsASettingThenUpdatesKnownKeysAndAddsUnknownOnes()
    {
        await (await _admin.PostAsJsonAsync("api/v1/setting", new { key = "siteName", value = "MIVAZA" })).Ok();
        // siteName already exists and is updated; contactPhone does not, and the same call must
        // add it.
        await (await _admin.PutAsJsonAsync("api/v1/setting",
            new[] { new { key = "siteName", value = "MIVAZA Portal" }, new { key = "contactPhone", value = "023" } })).Ok();

        var settings = await Settings();

        Assert.Equal("MIVAZA Portal", settings["siteName"]);
        Assert.Equal("023", settings["contactPhone"]);
    }

    [Fact]
    public async Task AddRefusesADuplicateKeyAndAnEmptyValue()
    {
        await (await _admin.PostAsJsonAsync("api/v1/setting", new { key = "footer", value = "first" })).Ok();

        var duplicate = await _admin.PostAsJsonAsync("api/v1/setting", new { key = "footer", value = "second" });
        var empty = await _admin.PostAsJsonAsync("api/v1/setting", new { key = "header", value = "" });

        Assert.Equal(HttpStatusCode.BadRequest, duplicate.StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        // The refused calls must leave no trace: footer keeps its first value and header is never
        // stored.
        var settings = await Settings();
        Assert.Equal("first", settings["footer"]);
        Assert.False(settings.ContainsKey("header"));
    }
}
