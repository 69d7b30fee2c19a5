/*
 * Seeds the empty database through InitialiseMenuRCL and checks its headings, the record counts
 * and an image read from the library's web root. It then seeds again, and the unchanged counts
 * show that a second run adds nothing.
 */
using Bunit;
using MenuRCL.Data;
using Xunit;

namespace MenuRCL.Tests
{
    public class InitialiseMenuRCLTests : MenuTestContext
    {
        [Fact]
        public void SeedsAnEmptyDatabaseOnce()
        {
            var cut = Seed();

            var headings = cut.FindAll("h3");
            Assert.Equal("Migrating entities to database and seeding data for menus", headings[0].TextContent.Trim());
            Assert.StartsWith("Complete!", headings[1].TextContent);
            using (var db = new MenuDbContext())
            {
                Assert.Equal(5, db.ActionToTakes.Count());
                Assert.Equal(4, db.Sets.Count());
                Assert.Equal(4, db.Rows.Count());
                Assert.Equal(9, db.Buttons.Count());
                var user = db.Buttons.Single(b => b.Name == "User menu");
                Assert.Equal(File.ReadAllBytes(Path.Combine(WWWRoot, "People/User.png")), user.Image);
                Assert.All(db.Buttons, b => Assert.Equal("image/png", b.MimeType));
            }

            // Runs on the already seeded database.
            Seed();

            using (var db = new MenuDbContext())
            {
                Assert.Equal(5, db.ActionToTakes.Count());
                Assert.Equal(4, db.Sets.Count());
                Assert.Equal(4, db.Rows.Count());
                Assert.Equal(9, db.Buttons.Count());
            }
        }
    }
}
