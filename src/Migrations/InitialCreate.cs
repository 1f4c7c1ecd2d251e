using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using MIVAZA.Data;

namespace MIVAZA.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241129053035_InitialCreate")]
    public partial class InitialCreate : Migration
    {

    }
}
