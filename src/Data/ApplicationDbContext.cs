/*
 * Entity Framework Core context that adds the application's tables to the ASP.NET Core Identity
 * schema. OnModelCreating first takes Identity's mappings from the base class, then adjusts the
 * user email index. It adds a composite unique index and cascading parent/child relationships, and
 * sets SQL Server defaults and column lengths.
 */
using MIVAZA.Models;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace MIVAZA.Data
{
    /// <summary>
    /// Deriving from IdentityDbContext&lt;ApplicationUser&gt; puts the Identity user, role and
    /// claim tables in the same model and database as the sets below.
    /// </summary>
    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>
    {
        /// <summary>
        /// Options arrive from dependency injection and carry the provider and connection settings.
        /// </summary>
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options)
            : base(options) { }

        public DbSet<CountryResponse> Countries { get; set; }
        public DbSet<MediaModel> Media { get; set; }
        public DbSet<SettingModel> Settings { get; set; }
        public DbSet<LanguageModel> Languages { get; set; }
        /// <summary>
        /// The set is named FTAs but holds CALRAZO entities; the type is fully qualified.
        /// </summary>
        public DbSet<MIVAZA.Models.CALRAZO> FTAs { get; set; }
        public DbSet<CALRAZOCountryModel> CALRAZOCountries { get; set; }
        public DbSet<CALRAZOType> CALRAZOTypes { get; set; }
        public DbSet<PSRModel> PSRs { get; set; }
        public DbSet<ApiAuditLog> ApiAuditLogs { get; set; }
        public DbSet<CmsContent> CmsContents { get; set; }
        public DbSet<CountryMFN> CountryMFNs{ get; set; }
        public DbSet<CountyMFNData> CountyMFNData { get; set; }
        public DbSet<FTAPSR> FTAPSR { get; set; }
        public DbSet<FTAPSRData> FTAPSRData { get; set; }
        public DbSet<FTATRS> FTATRS { get; set; }
        public DbSet<FTATRSData> FTATRSData { get; set; }
        public DbSet<RuleOfOrigin> RulesOfOrigin { get; set; }
        /// <summary>
        /// "= null!" only silences nullable warnings; the base DbContext assigns DbSet properties
        /// when the context is built.
        /// </summary>
        public DbSet<Company> Companies { get; set; } = null!;
        public DbSet<RatingModel> Ratings { get; set; } = null!;
        public DbSet<CountryCorrelation> CountryCorrelation { get; set; } = null!;

        public object SearchCALRAZOResponses { get; internal set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Must run first: Identity's base mapping defines the user entity and its EmailIndex,
            // which the next calls refine.
            base.OnModelCreating(modelBuilder);

            // Explicitly set unique index name for NormalizedEmail
            modelBuilder.Entity<ApplicationUser>()
                .HasIndex(u => u.NormalizedEmail)
                .IsUnique()
                .HasDatabaseName("EmailIndex");

            // Calling HasIndex on the same property returns the same index, so this filter applies
            // to EmailIndex. Rows with a null NormalizedEmail are left out of the uniqueness
            // check, so several users may have no email.
            modelBuilder.Entity<ApplicationUser>()
                .HasIndex(u => u.NormalizedEmail)
                .IsUnique()
                .HasDatabaseName("EmailIndex")
                .HasFilter("[NormalizedEmail] IS NOT NULL");

            // Unique constraint for (CalrazoId, CountryId)
            modelBuilder.Entity<CALRAZOCountryModel>()
                .HasIndex(fc => new { fc.CalrazoId, fc.CountryId })
                .IsUnique()
                .HasDatabaseName("IX_CALRAZOCountry_CalrazoId_CountryId");

            // Set default GETUTCDATE() for timestamps
            modelBuilder.Entity<CALRAZOType>()
                .Property(ft => ft.CreatedAt)
                .HasDefaultValueSql("GETUTCDATE()");

            // Each GETUTCDATE() default works the same way. When CreatedAt still holds its CLR
            // default on insert, EF omits the column and SQL Server fills in the current UTC time.
            modelBuilder.Entity<PSRModel>()
                .Property(p => p.CreatedAt)
                .HasDefaultValueSql("GETUTCDATE()");

            modelBuilder.Entity<CountryResponse>()
                .Property(c => c.CreatedAt)
                .HasDefaultValueSql("GETUTCDATE()");
            // Define relationship between CountyMFNData and CountryMFN
            modelBuilder.Entity<CountyMFNData>()
                .HasOne(d => d.CountryMFN)
                .WithMany(m => m.CountyMFNData)
                .HasForeignKey(d => d.CountryMFNId)
                .OnDelete(DeleteBehavior.Cascade); 

            // Add default value for CreatedAt
            modelBuilder.Entity<CountryMFN>()
                .Property(m => m.CreatedAt)
                .HasDefaultValueSql("GETUTCDATE()");

            // Caps Rate at 50 characters in the generated column.
            modelBuilder.Entity<CountyMFNData>()
               .Property(d => d.Rate)
               .HasMaxLength(50);



            //FTAPSR configuration

            modelBuilder.Entity<FTAPSR>()
                .HasMany(psr => psr.FTAPSRData)
                .WithOne(data => data.FTAPSR)
                .HasForeignKey(data => data.FTAPSRId) 
                .IsRequired()
                .OnDelete(DeleteBehavior.Cascade); 

            //PSR CreatedAt mapping
            modelBuilder.Entity<FTAPSR>()
                .Property(psr => psr.CreatedAt)
                .HasDefaultValueSql("GETUTCDATE()");

            // Code, Description and PSR get column lengths of 50, 1024 and 1024 characters.
            modelBuilder.Entity<FTAPSRData>()
                .Property(data => data.Code)
                .HasMaxLength(50);

            modelBuilder.Entity<FTAPSRData>()
                .Property(data => data.Description)
                .HasMaxLength(1024); 

            modelBuilder.Entity<FTAPSRData>()
                .Property(data => data.PSR)
                .HasMaxLength(1024);


            //FTATRS configuration 

            modelBuilder.Entity<FTATRS>()
                .HasMany(trs => trs.FTATRSData)
                .WithOne(data => data.FTATRS)
                .HasForeignKey(data => data.FTATRSId)
                .IsRequired()
                .OnDelete(DeleteBehavior.Cascade);

            modelBuilder.Entity<FTATRS>()
                .Property(trs => trs.CreatedAt)
                .HasDefaultValueSql("GETUTCDATE()");

            modelBuilder.Entity<FTATRS>()
                .Property(trs => trs.TRSVersion)
                .HasMaxLength(50); 

            // If Status is still null on insert, EF omits it and the database stores "Active";
            // values longer than 20 characters exceed the column.
            modelBuilder.Entity<FTATRS>()
                .Property(trs => trs.Status)
                .HasDefaultValue("Active")
                .HasMaxLength(20); 

            modelBuilder.Entity<FTATRSData>()
                .Property(data => data.FTATRSId)
                .IsRequired(); 

            // nvarchar(max) leaves stored TRS JSON with no length cap, unlike the limited text
            // columns above.
            modelBuilder.Entity<FTATRSData>()
                .Property(data => data.TRSJson)
                .HasColumnType("nvarchar(max)");




            //RoOConfig         

            modelBuilder.Entity<RuleOfOrigin>(entity =>
            {
                // RooId is named explicitly because neither "Id" nor "RuleOfOriginId" matches it,
                // so the key naming convention would not pick it up.
                entity.HasKey(r => r.RooId);

                // Define the relationship with CALRAZO
                entity.HasOne(r => r.Calrazo)
                    .WithMany(f => f.RulesOfOrigin)
                    .HasForeignKey(r => r.CalrazoId)
                    .OnDelete(DeleteBehavior.Cascade);

                // Required makes QuestionText NOT NULL, and the length caps it at 1024 characters.
                entity.Property(r => r.QuestionText)
                    .IsRequired()
                    .HasMaxLength(1024); 

                entity.Property(r => r.CreatedAt)
                    .HasDefaultValueSql("GETUTCDATE()");

                
            });


            // Maps Company to a table named "Company" instead of the default taken from the
            // Companies set name.
            modelBuilder.Entity<Company>().ToTable("Company");

            // WithMany() has no collection on Company, so the link is visible only from the user
            // side. Deleting a company cascades to every user whose CompanyId points to it.
            modelBuilder.Entity<ApplicationUser>()
               .HasOne<Company>(u => u.Company)
               .WithMany() 
               .HasForeignKey(u => u.CompanyId)
               .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
