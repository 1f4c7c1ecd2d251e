/*
 * Runs the PSR create, list, get, update and delete cycle through RoundTrip. The second body
 * changes the rule from CTH to CTSH, and the read-back record must carry the updated abbreviation
 * and description.
 */
namespace MIVAZA.Tests;

public class PSRControllerTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public PSRControllerTests(ApiFactory factory) => _factory = factory;

    [Fact]
    public async Task CreatesListsGetsUpdatesAndDeletesAPsrRecord()
    {
        var read = await _factory.Admin().RoundTrip("api/v1/psr", "api/v1/psr", "psrId",
            new { name = "Change of tariff heading", abbreviation = "CTH", description = "4-digit change", status = "active" },
            new { name = "Change of tariff subheading", abbreviation = "CTSH", description = "6-digit change", status = "active" });

        Assert.Equal(("CTSH", "6-digit change"), (read.GetProperty("abbreviation").GetString(), read.GetProperty("description").GetString()));
    }
}
