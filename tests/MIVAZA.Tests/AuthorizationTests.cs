/*
 * Checks role gating and creator stamping on the PSR endpoint.
 */
using System.Net;
using System.Net.Http.Json;
using MIVAZA.Models;

namespace MIVAZA.Tests;

public class AuthorizationTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public AuthorizationTests(ApiFactory factory) => _factory = factory;

    [Fact]
    public async Task WritesNeedAdminOrEditorAndRecordTheCallerAsCreatedBy()
    {
        var record = new { name = "Wholly obtained", abbreviation = "WO", description = "Wholly obtained goods", status = "active" };

        // A signed-in Viewer gets 403, not 401, because it is authenticated but lacks the Admin or
        // Editor role.
        var viewer = await _factory.ClientFor(5, "Viewer").PostAsJsonAsync("api/v1/psr", record);
        var created = await (await _factory.ClientFor(42, "Editor").PostAsJsonAsync("api/v1/psr", record)).Read<PSRModel>();

        Assert.Equal(HttpStatusCode.Forbidden, viewer.StatusCode);
        // CreatedBy comes from the caller's id, since the posted record holds none.
        Assert.Equal(42, created.CreatedBy);
    }
}
