/*
 * Checks that the user list joins each user with their company and role. The company, role and
 * user are written directly through a service scope with the EF context and the Identity managers.
 * The scope is disposed before the API is called. The listed user must then come back with the
 * company's two names and the role name.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using MIVAZA.Data;
using MIVAZA.Models;

namespace MIVAZA.Tests;

public class UserControllerTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public UserControllerTests(ApiFactory factory) => _factory = factory;

    [Fact]
    public async Task ListsUsersWithTheirCompanyAndRole()
    {
        using (var scope = _factory.Services.CreateScope())
        {
            var company = new Company { Name = "Angkor Trading", Name_Kh = "អង្គរ" };
            var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            db.Companies.Add(company);
            // The company is saved first so that its generated CompanyId exists before the user
            // refers to it.
            await db.SaveChangesAsync();
            await scope.ServiceProvider.GetRequiredService<RoleManager<IdentityRole>>().CreateAsync(new IdentityRole("Editor"));
            var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            var user = new ApplicationUser { UserName = "sokha", Email = "sokha@example.com", FullName = "Sokha Chan", CompanyId = company.CompanyId };
            await users.CreateAsync(user);
            await users.AddToRoleAsync(user, "Editor");
        }

        // The list is fetched by an anonymous client, and Assert.Single requires the fixture's
        // database to hold only this one user.
        var listed = Assert.Single((await (await _factory.CreateClient().GetAsync("api/v1/user")).Read<JsonElement>()).EnumerateArray());

        Assert.Equal(("Sokha Chan", "sokha@example.com", "Angkor Trading", "អង្គរ", "Editor"),
            (listed.GetProperty("fullName").GetString(), listed.GetProperty("email").GetString(), listed.GetProperty("companyName").GetString(),
             listed.GetProperty("companyNameKh").GetString(), listed.GetProperty("role").GetString()));
    }
}
