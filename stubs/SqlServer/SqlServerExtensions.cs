// Stand-in for the SQL Server provider, which these machines can't run. It keeps only the
// members MenuRCL calls: UseSqlServer hands the connection string to SQLite, and the identity
// calls of the model snapshot change nothing, since SQLite numbers INTEGER keys itself.
// A real SQL Server takes the Microsoft.EntityFrameworkCore.SqlServer package instead.
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
  public static class SqlServerDbContextOptionsExtensions
  {
    public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string? connectionString)
      => optionsBuilder.UseSqlite(connectionString);
  }

  public static class SqlServerModelBuilderExtensions
  {
    public static ModelBuilder UseIdentityColumns(this ModelBuilder modelBuilder, long seed, int increment)
      => modelBuilder;
  }

  public static class SqlServerPropertyBuilderExtensions
  {
    public static PropertyBuilder UseIdentityColumn(this PropertyBuilder propertyBuilder, long seed, int increment)
      => propertyBuilder;
  }
}
