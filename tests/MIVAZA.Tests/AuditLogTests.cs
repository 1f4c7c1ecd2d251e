/*
 * Checks that every call, signed in or anonymous, lands in ApiAuditLogs with its caller and
 * status, and that sensitive values in the request body are masked.
 */
using System.Net.Http.Json;

namespace MIVAZA.Tests;

public class AuditLogTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public AuditLogTests(ApiFactory factory) => _factory = factory;

    [Fact]
    public async Task StoresEachCallWithItsStatusAndCallerAndMasksSensitiveValues()
    {
        // The body mixes a plain key with password, token, email and user name values. Only the
        // password key is expected to appear, shown as ***, and none of the sensitive values may
        // appear.
        await _factory.ClientFor(7, "Admin").PostAsJsonAsync("api/v1/setting",
            new { key = "mailer", value = "on", password = "hunter2", token = "t0k3n", email = "dara@example.kh", userName = "dara" });
        // An unauthenticated call for an unknown id, expected to be stored as Anonymous with
        // status 404.
        await _factory.CreateClient().GetAsync("api/v1/ftatypes/999");

        var logs = _factory.Db(db => db.ApiAuditLogs.ToList());

        var post = Assert.Single(logs, l => l.HttpMethod == "POST" && l.Path == "/api/v1/setting");
        var get = Assert.Single(logs, l => l.HttpMethod == "GET" && l.Path == "/api/v1/ftatypes/999");
        Assert.Equal(("user7", 200), (post.UserId, post.StatusCode));
        Assert.Equal(("Anonymous", 404), (get.UserId, get.StatusCode));
        Assert.Contains("\"mailer\"", post.RequestBody);
        Assert.Contains("\"password\": \"***\"", post.RequestBody);
        Assert.All(["hunter2", "t0k3n", "dara@example.kh", "\"dara\""], secret => Assert.DoesNotContain(secret, post.RequestBody));
        Assert.Contains("Setting added successfully.", post.ResponseBody);
    }
}
