/*
 * Builds and starts the web API: it registers the database context, Identity stores, JWT bearer
 * authentication and the per-request services, brings the schema up to date, then assembles the
 * pipeline. The pipeline order matters. Authentication fills the user first, the user context is
 * then built from it, and the audit middleware wraps everything after it. Authorization runs last,
 * before the controllers.
 */
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using MIVAZA.Data;
using MIVAZA.Middleware;
using MIVAZA.Models;
using MIVAZA.Services;
using MIVAZA.Services.Interfaces;
using MIVAZA.Stubs;

var builder = WebApplication.CreateBuilder(args);

// SQL Server in production; the setting DatabaseProvider "Sqlite" picks the SQLite stand-in.
builder.Services.AddDbContext<ApplicationDbContext>((services, options) =>
{
    // This AddDbContext overload hands the callback the service provider, and the configuration is
    // read from it.
    var configuration = services.GetRequiredService<IConfiguration>();
    var connectionString = configuration.GetConnectionString("DefaultConnection");
    if (configuration["DatabaseProvider"] == "Sqlite")
    {
        // Only the SQLite path swaps in SqliteModelCustomizer for EF Core's model customizer; the
        // SQL Server path keeps the default.
        options.UseSqlite(connectionString).ReplaceService<IModelCustomizer, SqliteModelCustomizer>();
    }
    else
    {
        options.UseSqlServer(connectionString);
    }
});

builder.Services.AddIdentityCore<ApplicationUser>()
    .AddRoles<IdentityRole>()
    .AddEntityFrameworkStores<ApplicationDbContext>();

// Tokens come from outside; JwtBearer reads Authentication:Schemes:Bearer from settings.
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer();
builder.Services.AddAuthorization();
builder.Services.AddHttpContextAccessor();

// Scoped lifetimes tie these services to one request, so the current user is set per request and
// never shared between callers.
builder.Services.AddScoped<ICurrentUser, CurrentUser>();
builder.Services.AddScoped<IUserContextService, UserContextService>();
builder.Services.AddScoped<IFTAService, CALRAZOService>();
builder.Services.AddScoped<IFTACountryService, CALRAZOCountryService>();
builder.Services.AddScoped<IFTATypeService, CALRAZOTypeService>();
builder.Services.AddScoped<ITRSService, TRSService>();
builder.Services.AddScoped<IPSRService, PSRService>();
builder.Services.AddScoped<ILanguageService, LanguageService>();
builder.Services.AddScoped<IMediaService, MediaService>();
builder.Services.AddScoped<ISettingService, SettingService>();
builder.Services.AddScoped<IRatingService, RatingService>();
builder.Services.AddScoped<ICountryService, CountryService>();
builder.Services.AddScoped<ICountryCorrelationService, CountryCorrelationService>();
builder.Services.AddScoped<IExcelParserService, ExcelParserService>();

builder.Services.Configure<FtpSettings>(builder.Configuration.GetSection("FtpSettings"));
builder.Services.AddScoped<FtpService>();

builder.Services.AddControllers();

var app = builder.Build();

// The context is scoped, so it has to be resolved from a scope created here rather than from the
// root provider.
using (var scope = app.Services.CreateScope())
{
    var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
    // SQLite gets its schema straight from the model through EnsureCreated, with no migration
    // history, while SQL Server applies pending migrations. Either runs once, before any request
    // is served.
    if (context.Database.IsSqlite())
    {
        context.Database.EnsureCreated();
    }
    else
    {
        context.Database.Migrate();
    }
}

// Authentication must come first so HttpContext.User already holds the token's claims when the
// user context is built below.
app.UseAuthentication();

// UserContextService fills ICurrentUser when it is built, so it is built once for every request.
app.Use(async (context, next) =>
{
    // The resolved instance is discarded; only the act of resolving it matters here.
    context.RequestServices.GetRequiredService<IUserContextService>();
    await next();
});

// This sits before UseAuthorization, so calls that authorization rejects still pass through the
// audit middleware.
app.UseMiddleware<AuditLoggingMiddleware>();
app.UseAuthorization();

app.MapControllers();

app.Run();
