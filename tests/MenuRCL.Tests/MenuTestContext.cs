using Bunit;
using MenuRCL.Components;
using MenuRCL.Data;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

// Every test shares the database file that appsettings.json names, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MenuRCL.Tests
{
    /// <summary>
    /// A bunit context over an empty database, with MenuDbContext registered as the host registers
    /// it and the seed images read from src/wwwroot.
    /// </summary>
    public abstract class MenuTestContext : BunitContext
    {
        public static readonly string WWWRoot = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../src/wwwroot"));

        protected MenuTestContext()
        {
            EnvironmentData.RCLWWWRoot = WWWRoot;
            using (var db = new MenuDbContext())
            {
                db.Database.EnsureDeleted();
            }
            Services.AddDbContext<MenuDbContext>();
        }

        protected IRenderedComponent<InitialiseMenuRCL> Seed() => Render<InitialiseMenuRCL>();
    }
}
