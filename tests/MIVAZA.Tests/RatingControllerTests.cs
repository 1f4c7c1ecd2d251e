/*
 * Checks that posting a rating needs a signed-in user but no admin role, and that ratings are
 * listed per country.
 */
using System.Net;
using System.Net.Http.Json;
using MIVAZA.Models;

namespace MIVAZA.Tests;

public class RatingControllerTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public RatingControllerTests(ApiFactory factory) => _factory = factory;

    [Fact]
    public async Task AnySignedInUserRatesACountryAndItsRatingsAreListed()
    {
        // The body claims user 9, yet the listed rating must show user 8, the signed-in client, so
        // the user is taken from the sign-in and not from the body.
        var user = _factory.ClientFor(8);
        var rating = new { countryId = 12, rate = 4, userId = 9, username = "dara" };

        var anonymous = await _factory.CreateClient().PostAsJsonAsync("api/Rating", rating);
        await (await user.PostAsJsonAsync("api/Rating", rating)).Ok();
        var ratings = await (await user.GetAsync("api/Rating/12")).Read<List<RatingListResponseDto>>();

        Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);
        var listed = Assert.Single(ratings);
        Assert.Equal((8, 12, "dara", 4), (listed.userId, listed.countryId, listed.username, listed.rate));
        // A country with no ratings answers 404, not an empty list.
        Assert.Equal(HttpStatusCode.NotFound, (await user.GetAsync("api/Rating/13")).StatusCode);
    }
}
