// Stand-in for SQL Server: the model customizer of the SQLite stand-in (DatabaseProvider "Sqlite").
// The model names SQL Server-only store types and defaults; after the model is built this clears
// the column type "nvarchar(max)" and turns the default SQL "GETUTCDATE()" into "CURRENT_TIMESTAMP",
// so that SQLite can create the schema. Nothing else differs from the SQL Server model.
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace MIVAZA.Stubs
{
    public class SqliteModelCustomizer : RelationalModelCustomizer
    {
        public SqliteModelCustomizer(ModelCustomizerDependencies dependencies)
            : base(dependencies) { }

        public override void Customize(ModelBuilder modelBuilder, DbContext context)
        {
            base.Customize(modelBuilder, context);

            foreach (var property in modelBuilder.Model.GetEntityTypes().SelectMany(e => e.GetProperties()))
            {
                if (property.GetColumnType() == "nvarchar(max)")
                {
                    property.SetColumnType(null);
                }
                if (property.GetDefaultValueSql() == "GETUTCDATE()")
                {
                    property.SetDefaultValueSql("CURRENT_TIMESTAMP");
                }
            }
        }
    }
}
