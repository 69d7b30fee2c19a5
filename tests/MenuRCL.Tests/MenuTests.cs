/*
 * Renders Menu over the seeded database and checks its layout, including position order and
 * embedded images. It also checks where each kind of button navigates, reading the URI and history
 * from bunit's navigation manager. Click changes a seeded button through the MenuDbContext the
 * test's services hold before Menu is rendered, so a test can set up a case without new seed data.
 */
using Bunit;
using Bunit.TestDoubles;
using MenuRCL.Components;
using MenuRCL.Data;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace MenuRCL.Tests
{
    public class MenuTests : MenuTestContext
    {
        public MenuTests()
        {
            Seed();
        }

        MenuDbContext Context => Services.GetRequiredService<MenuDbContext>();
        BunitNavigationManager Navigation => Services.GetRequiredService<BunitNavigationManager>();

        /// <summary>
        /// Changes a seeded button through the context the components share, then clicks it.
        /// </summary>
        void Click(string set, string name, Action<Models.Menu.MenuButton>? change = null)
        {
            var button = Context.Buttons.Single(b => b.Name == name && b.Row.Set.Name == set);
            change?.Invoke(button);
            Context.SaveChanges();
            var cut = Render<Menu>(p => p.Add(m => m.Set, set));
            // The button is found by its title text, and Single fails if two buttons in the set
            // share that name.
            cut.FindAll("button").Single(b => b.QuerySelector(".lantatroTitle")!.TextContent == name).Click();
        }

        [Fact]
        public void ShowsTheSetsRowsAndButtonsInPositionOrder()
        {
            foreach (var (name, position) in new[] { ("User menu", 3), ("Admin menu", 1), ("Developer menu", 2) })
            {
                Context.Buttons.Single(b => b.Name == name && b.Row.Set.Name == "Main menu").Position = position;
            }
            Context.SaveChanges();

            // With no Set given, Menu shows Main menu, as the h1 confirms.
            var cut = Render<Menu>();

            Assert.Equal("Main menu", cut.Find("h1").TextContent);
            Assert.Equal("Common items", cut.Find("h2").TextContent);
            Assert.Equal(new[] { "Admin menu", "Developer menu", "User menu" }, cut.FindAll(".lantatroTitle").Select(t => t.TextContent));
            string png = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(WWWRoot, "People/User.png")));
            // Images are embedded as data URIs built from MimeType and the Base64 bytes. The last
            // img belongs to User menu, which was given the highest position, 3.
            Assert.Equal("data:image/png;base64," + png, cut.FindAll("img").Last().GetAttribute("src"));
        }

        [Fact]
        public void AnUnknownSetHasNoRows()
        {
            var cut = Render<Menu>(p => p.Add(m => m.Set, "No such menu"));

            Assert.Equal("No rows found in menu set", cut.Find("h1").TextContent);
            Assert.Empty(cut.FindAll("button"));
        }

        [Fact]
        public void APageButtonLoadsThePageWithItsParameter()
        {
            Click("Main menu", "Admin menu", b =>
            {
                b.ActionToTakeID = "Page";
                b.ActionPath = @"Host\Pages\Admin\Users.razor";
                b.Parameter = "5";
            });

            Assert.Equal("http://localhost/Admin/Users/5", Navigation.Uri);
            Assert.True(Navigation.History.Single().Options.ForceLoad);
        }

        [Fact]
        public void ACompButtonGoesToTheSPAPage()
        {
            Click("Developer menu", "Build menus");

            // For a component button, the URI after "Comp;" has "|" where a dotted type name would
            // have dots.
            Assert.Equal("http://localhost/SPA/Comp;MenuRCL|Components|MenuSetList", Navigation.Uri);
        }

        [Fact]
        public void AMenuButtonOpensItsSetUnlessItNamesNone()
        {
            Click("Main menu", "User menu");

            Assert.Equal("http://localhost/SPA/Menu;User menu", Navigation.Uri);

            Click("Main menu", "Admin menu", b => b.ActionDetail = "");

            // Only the first click's navigation is in the history, so a Menu button with an empty
            // ActionDetail does not navigate.
            Assert.Single(Navigation.History);
        }
    }
}
