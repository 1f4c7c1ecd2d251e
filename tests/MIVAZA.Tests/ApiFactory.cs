using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Security.Cryptography;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using MIVAZA.Data;

namespace MIVAZA.Tests;

/// <summary>
/// The API on the SQLite stand-in with its own temporary database, accepting tokens signed with a
/// key that only this factory knows.
/// </summary>
public class ApiFactory : WebApplicationFactory<Program>
{
    private const string Issuer = "mivaza-tests";
    private static readonly byte[] SigningKey = RandomNumberGenerator.GetBytes(32);
    private readonly string _databasePath = Path.Combine(Path.GetTempPath(), $"mivaza-{Guid.NewGuid():N}.db");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseEnvironment("Testing");
        builder.UseSetting("DatabaseProvider", "Sqlite");
        builder.UseSetting("ConnectionStrings:DefaultConnection", $"Data Source={_databasePath}");
        builder.UseSetting("Authentication:Schemes:Bearer:ValidIssuer", Issuer);
        builder.UseSetting("Authentication:Schemes:Bearer:ValidAudiences:0", Issuer);
        builder.UseSetting("Authentication:Schemes:Bearer:SigningKeys:0:Issuer", Issuer);
        builder.UseSetting("Authentication:Schemes:Bearer:SigningKeys:0:Value", Convert.ToBase64String(SigningKey));
    }

    /// <summary>A client whose token has the numeric subject userId and the given roles.</summary>
    public HttpClient ClientFor(int userId, params string[] roles)
    {
        var claims = new Dictionary<string, object> { ["sub"] = userId.ToString(), ["unique_name"] = $"user{userId}" };
        if (roles.Length > 0)
        {
            claims["role"] = roles;
        }
        var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = Issuer,
            Audience = Issuer,
            Claims = claims,
            Expires = DateTime.UtcNow.AddHours(1),
            SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(SigningKey), SecurityAlgorithms.HmacSha256)
        });
        var client = CreateClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return client;
    }

    public HttpClient Admin() => ClientFor(1, "Admin");

    /// <summary>Runs a query on the API's own database.</summary>
    public T Db<T>(Func<ApplicationDbContext, T> query)
    {
        using var scope = Services.CreateScope();
        return query(scope.ServiceProvider.GetRequiredService<ApplicationDbContext>());
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        SqliteConnection.ClearAllPools();
        File.Delete(_databasePath);
    }
}

public static class Http
{
    /// <summary>Asserts a success status and returns the body as text.</summary>
    public static async Task<string> Ok(this HttpResponseMessage response)
    {
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode}: {body}");
        return body;
    }

    public static async Task<T> Read<T>(this HttpResponseMessage response) =>
        JsonSerializer.Deserialize<T>(await response.Ok(), JsonSerializerOptions.Web)!;

    /// <summary>
    /// Creates a record, finds it in the list, updates it, reads it back, deletes it and sees it gone;
    /// returns the record as read after the update.
    /// </summary>
    public static async Task<JsonElement> RoundTrip(this HttpClient client, string url, string listUrl, string idName, object create, object update)
    {
        var id = (await (await client.PostAsJsonAsync(url, create)).Read<JsonElement>()).GetProperty(idName).GetInt32();
        var list = await (await client.GetAsync(listUrl)).Read<JsonElement>();
        await (await client.PutAsJsonAsync($"{url}/{id}", update)).Ok();
        var read = await (await client.GetAsync($"{url}/{id}")).Read<JsonElement>();

        Assert.Contains(list.EnumerateArray(), item => item.GetProperty(idName).GetInt32() == id);
        Assert.Equal(HttpStatusCode.NoContent, (await client.DeleteAsync($"{url}/{id}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"{url}/{id}")).StatusCode);
        return read;
    }

    /// <summary>An .xlsx workbook whose first sheet holds these rows, the first one the header.</summary>
    public static byte[] Sheet(params string[][] rows)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("Sheet1");
        for (var r = 0; r < rows.Length; r++)
        {
            for (var c = 0; c < rows[r].Length; c++)
            {
                if (rows[r][c] != "")
                {
                    sheet.Cell(r + 1, c + 1).Value = rows[r][c];
                }
            }
        }
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        return stream.ToArray();
    }

    /// <summary>A multipart form with one file field and plain fields.</summary>
    public static MultipartFormDataContent Form(string fileField, byte[] file, params (string Name, string Value)[] fields)
    {
        var form = new MultipartFormDataContent { { new ByteArrayContent(file), fileField, "sheet.xlsx" } };
        foreach (var (name, value) in fields)
        {
            form.Add(new StringContent(value), name);
        }
        return form;
    }
}
