/*
 * Smoke checks: the API starts, refuses an unsigned write and accepts the admin's, and the EF Core
 * model has no changes missing from the migrations.
 */
using System.Net;
using System.Net.Http.Json;
using Microsoft.EntityFrameworkCore;
using MIVAZA.Data;

namespace MIVAZA.Tests;

public class StartTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public StartTests(ApiFactory factory) => _factory = factory;

    [Fact]
    public async Task StartsAndTakesAWriteOnlyWithAToken()
    {
        var type = new { name = "Bilateral", status = "active" };

        var anonymous = await _factory.CreateClient().PostAsJsonAsync("api/v1/ftatypes", type);
        var admin = await _factory.Admin().PostAsJsonAsync("api/v1/ftatypes", type);

        Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);
        Assert.Equal(HttpStatusCode.Created, admin.StatusCode);
    }

    [Fact]
    public void MigrationMatchesTheModel()
    {
        // The connection string is never opened; HasPendingModelChanges compares the model with
        // the migration snapshot, so only the SQL Server provider is needed to build the model.
        var options = new DbContextOptionsBuilder<ApplicationDbContext>().UseSqlServer("Server=unused").Options;
        using var context = new ApplicationDbContext(options);

        Assert.False(context.Database.HasPendingModelChanges());
    }
}
