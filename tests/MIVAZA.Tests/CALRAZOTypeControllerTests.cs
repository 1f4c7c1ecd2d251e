/*
 * Runs the full create, list, get, update and delete cycle of agreement types through RoundTrip,
 * then checks that the read-back record carries the second body's name and status.
 */
namespace MIVAZA.Tests;

public class CALRAZOTypeControllerTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public CALRAZOTypeControllerTests(ApiFactory factory) => _factory = factory;

    [Fact]
    public async Task CreatesListsGetsUpdatesAndDeletesAnAgreementType()
    {
        var read = await _factory.Admin().RoundTrip("api/v1/ftatypes", "api/v1/ftatypes", "calrazoTypeId",
            new { name = "Bilateral", status = "active" }, new { name = "Multilateral", status = "inactive" });

        // A createdBy of 1 is expected for records written by the admin client.
        Assert.Equal(("Multilateral", "inactive", 1), (read.GetProperty("name").GetString(), read.GetProperty("status").GetString(), read.GetProperty("createdBy").GetInt32()));
    }
}
