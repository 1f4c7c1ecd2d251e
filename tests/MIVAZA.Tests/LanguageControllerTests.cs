/*
 * Runs the language create, list, get, update and delete cycle through RoundTrip and checks that
 * the read-back record holds the update body's name, code and media id 3 rather than the first
 * body's values.
 */
namespace MIVAZA.Tests;

public class LanguageControllerTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public LanguageControllerTests(ApiFactory factory) => _factory = factory;

    [Fact]
    public async Task CreatesListsGetsUpdatesAndDeletesALanguage()
    {
        var read = await _factory.Admin().RoundTrip("api/v1/language/languages", "api/v1/language/languages", "languageId",
            new { name = "Khmer", code = "km", status = "active", mediaId = 0 }, new { name = "Khmer (Cambodia)", code = "km-KH", status = "active", mediaId = 3 });

        Assert.Equal(("Khmer (Cambodia)", "km-KH", 3), (read.GetProperty("name").GetString(), read.GetProperty("code").GetString(), read.GetProperty("mediaId").GetInt32()));
    }
}
