/*
 * Holds process-wide path and application settings in static properties. It also defines the EF
 * Core context for the five menu tables. When the options builder is not yet configured, the
 * context reads the DefaultContext connection string from appsettings.json and connects to SQL
 * Server.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Configuration;
using MenuRCL.Models.Menu;

namespace MenuRCL.Data
{

  /// <summary>
  /// Static, so each value is shared by the whole process; every property starts as an empty string
  /// until some caller assigns it.
  /// </summary>
  public static class EnvironmentData
  {
    public static string RCLWWWRoot { get; set; } = "";
    public static string ParentPath { get; set; } = "";
    public static string SolutionPath { get; set; } = "";
    public static string Application { get; set; } = "";
  }
  public class MenuDbContext : DbContext
  {

    public MenuDbContext() : base() { }
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
      // The check keeps options already set on the builder from being replaced by the ones read
      // below.
      if (!optionsBuilder.IsConfigured)
      {
        // The base path is the process working directory, not the assembly folder; AddJsonFile
        // without optional set to true throws if appsettings.json is not there.
        var Configuration = new ConfigurationBuilder()
          .SetBasePath(Directory.GetCurrentDirectory())
          .AddJsonFile("appsettings.json")
          .Build();

        var connectionString = Configuration.GetConnectionString("DefaultContext");
        optionsBuilder.UseSqlServer(connectionString);
      }
    }

    /// <summary>
    /// The null! initializers only silence nullable warnings; EF Core assigns these DbSet
    /// properties when the context is constructed.
    /// </summary>
    public DbSet<ActionToTake> ActionToTakes { get; set; } = null!;
    public DbSet<MenuButton> Buttons { get; set; } = null!;
    public DbSet<Log> Logs { get; set; } = null!;
    public DbSet<Row> Rows { get; set; } = null!;
    public DbSet<Set> Sets { get; set; } = null!;
  }
}
