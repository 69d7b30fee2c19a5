/*
 * Drives ButtonList through bunit on a seeded database, clicking, filling and submitting its forms
 * as a user would. Each test reads the results back with a fresh MenuDbContext. The constructor
 * builds a temporary folder tree with a Host folder holding two page files and one other file. It
 * makes Host the working directory, seeds the database and renders the list for the Main menu's
 * row. Dispose restores the working directory before deleting the tree. The count 9 used below is
 * the number of buttons seeding creates.
 */
using Bunit;
using MenuRCL.Components;
using MenuRCL.Data;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor.Services;
using Xunit;

namespace MenuRCL.Tests
{
    public class ButtonListTests : MenuTestContext
    {
        readonly string WorkingFolder = Directory.GetCurrentDirectory();
        /// <summary>
        /// Each test instance gets its own temporary root, which Dispose deletes with everything
        /// under it.
        /// </summary>
        readonly string Root = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// These upload bytes are compared byte for byte with the saved Image later, to show that
        /// the file is stored unchanged.
        /// </summary>
        readonly byte[] Png = File.ReadAllBytes(Path.Combine(WWWRoot, "Concepts/Menu.png"));
        /// <summary>
        /// The row is looked up by its set's name, because identity columns let the database number
        /// the IDs.
        /// </summary>
        readonly int RowID;
        bool JobDone;
        /// <summary>
        /// It is rendered in the constructor, so every test starts on the list view.
        /// </summary>
        readonly IRenderedComponent<ButtonList> Cut;

        /// <summary>
        /// Runs ButtonList, as the host page does, from a host folder in a temporary tree of
        /// pages, with the first row's buttons seeded.
        /// </summary>
        public ButtonListTests()
        {
            // Users.razor and About.cshtml must show up in the page tree and Notes.txt must not,
            // as AddsAPageButtonPickedFromTheFolderTree checks.
            string host = Path.Combine(Root, "Host");
            Directory.CreateDirectory(Path.Combine(host, "Pages", "Admin"));
            File.WriteAllText(Path.Combine(host, "Pages", "Admin", "Users.razor"), "");
            File.WriteAllText(Path.Combine(host, "Pages", "About.cshtml"), "");
            File.WriteAllText(Path.Combine(host, "Pages", "Notes.txt"), "");
            // appsettings.json is copied before the working directory moves, so the contexts
            // created from Host still find the same settings.
            File.Copy(Path.Combine(WorkingFolder, "appsettings.json"), Path.Combine(host, "appsettings.json"));
            Directory.SetCurrentDirectory(host);

            Services.AddMudServices();
            // In Loose mode, JS calls that nobody planned for return defaults instead of failing
            // the render.
            JSInterop.Mode = JSRuntimeMode.Loose;
            Seed();
            using (var db = new MenuDbContext())
            {
                // Single fails unless seeding gives Main menu exactly one row.
                RowID = db.Rows.Single(r => r.Set.Name == "Main menu").ID;
            }
            Cut = Render<ButtonList>(p => p
                .Add(b => b.ParentID, RowID)
                .Add(b => b.ParentName, "Row " + RowID)
                .Add(b => b.ParentType, "Row")
                .Add(b => b.JobDone, (int _) => JobDone = true));
        }

        protected override void Dispose(bool disposing)
        {
            Directory.SetCurrentDirectory(WorkingFolder);
            base.Dispose(disposing);
            Directory.Delete(Root, true);
        }

        /// <summary>
        /// Contains matches part of the text, so "Edit" finds every edit button. index picks one of
        /// them in document order.
        /// </summary>
        void ClickButton(string text, int index = 0) =>
            Cut.FindAll("button").Where(b => b.TextContent.Contains(text)).ElementAt(index).Click();

        /// <summary>
        /// choose runs after the action is set, so that it can use the controls for that action.
        /// </summary>
        void FillAndAdd(string name, string action, Action choose)
        {
            ClickButton("Add new item");
            Cut.Find("#name").Change(name);
            Cut.Find("#tooltip").Change("A tool tip");
            Cut.Find("#position").Change("7");
            Cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(Png, "Menu.png", null, "image/png"));
            Cut.Find("#rowTypeID").Change(action);
            choose();
            Cut.Find("form").Submit();
        }

        /// <summary>
        /// Picks a set, then "-- Select action --", so the save breaks the action's foreign key.
        /// </summary>
        void AddWithNoAction() => FillAndAdd("No action", "Menu", () =>
        {
            Cut.Find("#menuSetID").Change("1");
            Cut.Find("#rowTypeID").Change("-1");
        });

        /// <summary>
        /// A new context on each call reads what the database holds, not entities the component is
        /// still tracking.
        /// </summary>
        static List<Models.Menu.MenuButton> Saved()
        {
            using var db = new MenuDbContext();
            return db.Buttons.ToList();
        }

        [Fact]
        public void ListsTheRowsButtons()
        {
            Assert.Equal("Menu Buttons for Row " + RowID, Cut.Find("h4").TextContent);
            // Both sides are ordered, so the check ignores the order the list shows them in.
            Assert.Equal(new[] { "User menu", "Admin menu", "Developer menu" }.Order(), Cut.FindAll("tbody label").Select(l => l.TextContent).Order());
        }

        [Fact]
        public void AddsAPageButtonPickedFromTheFolderTree()
        {
            FillAndAdd("Users", "Page", () =>
            {
                // Maps each tree item's own label to the labels of the items nested under it.
                // Skip(1) drops the item's own label.
                var folders = Cut.FindAll("li.mud-treeview-item").ToDictionary(
                    li => li.QuerySelector(".mud-treeview-item-label")!.TextContent,
                    li => li.QuerySelectorAll(".mud-treeview-item-label").Skip(1).Select(l => l.TextContent).ToList());
                Assert.Equal(new[] { "Users.razor" }, folders["Host/Pages/Admin"]);
                Assert.Equal(new[] { "About.cshtml" }, folders["Host/Pages"]);
                Assert.DoesNotContain("Notes.txt", Cut.Markup);
                // Picking the file fills ActionPath, relative to the folder above Host, and
                // ActionDetail, the file name, as the asserts below show.
                Cut.FindAll(".mud-treeview-item-content").Single(c => c.TextContent.Contains("Users.razor")).Click();
            });

            var button = Saved().Single(b => b.Name == "Users");
            Assert.Equal("Host/Pages/Admin/Users.razor", button.ActionPath);
            Assert.Equal("Users.razor", button.ActionDetail);
            Assert.Equal(Png, button.Image);
            Assert.Equal("image/png", button.MimeType);
            Assert.Equal(RowID, button.RowID);
            Assert.Equal(7, button.Position);
            Assert.Contains("Users", Cut.FindAll("tbody label").Select(l => l.TextContent));
        }

        [Fact]
        public void AddsAMenuButtonForTheChosenSet()
        {
            int setID;
            using (var db = new MenuDbContext())
            {
                setID = db.Sets.Single(s => s.Name == "Admin menu").ID;
            }

            FillAndAdd("Admin", "Menu", () => Cut.Find("#menuSetID").Change(setID.ToString()));

            var button = Saved().Single(b => b.Name == "Admin");
            // A Menu button keeps the set's ID as text in Parameter and the set's name in
            // ActionDetail.
            Assert.Equal(setID.ToString(), button.Parameter);
            Assert.Equal("Admin menu", button.ActionDetail);
            Assert.Equal("Menu", button.ActionToTakeID);
        }

        [Fact]
        public void RefusesAnEmptyButtonText()
        {
            FillAndAdd("", "Menu", () => Cut.Find("#menuSetID").Change("1"));

            Assert.Contains("The Name field is required.", Cut.Find(".validation-errors").TextContent);
            // The count stays at the 9 seeded buttons, so the invalid form saved nothing.
            Assert.Equal(9, Saved().Count);
        }

        [Fact]
        public void RefusesAnImageOver512000Bytes()
        {
            ClickButton("Add new item");
            // 512,001 bytes is one byte over the limit.
            Cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[512001], "Big.png", null, "image/png"));

            Assert.Equal("Maximum file size of 512,000 bytes exceeded.  Try changing the size or resolution.", Cut.Find("h2").TextContent);

            ClickButton("Cancel");
            ClickButton("Edit", 0);
            Cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[512001], "Big.png", null, "image/png"));
            Cut.Find("form").Submit();

            // The edit of User menu saves with its seeded image, so the oversized upload was
            // dropped rather than stored.
            Assert.Equal(File.ReadAllBytes(Path.Combine(WWWRoot, "People/User.png")), Saved().Single(b => b.Name == "User menu").Image);
        }

        [Fact]
        public void KeepsTheFormWithTheErrorWhenASaveFails()
        {
            AddWithNoAction();

            // After a failed save the form stays in Adding mode and shows the database's error.
            Assert.Equal("Adding", Cut.Find("h1").TextContent);
            Assert.Contains("FOREIGN KEY constraint failed", Cut.Find("h2").TextContent);
            Assert.Equal(9, Saved().Count);
        }

        [Fact]
        public void CancelDropsUnsavedChanges()
        {
            ClickButton("Edit", 1);
            Cut.Find("#name").Change("Not saved");
            ClickButton("Cancel");
            AddWithNoAction();
            ClickButton("Cancel");

            // Cancel throws away the edited name, even though the edit form was bound to it.
            Assert.DoesNotContain("Not saved", Cut.Markup);
            ClickButton("Edit", 0);
            // Submitting an unchanged edit still returns to the list.
            Cut.Find("form").Submit();

            Assert.Equal("Menu Buttons for Row " + RowID, Cut.Find("h4").TextContent);
            Assert.DoesNotContain(Saved(), b => b.Name == "Not saved" || b.Name == "No action");
        }

        [Fact]
        public void EditsAndDeletesSeededButtons()
        {
            ClickButton("Edit", 1);
            Assert.Equal("Editing", Cut.Find("h1").TextContent);
            Cut.Find("#name").Change("Admin renamed");
            Cut.Find("form").Submit();

            Assert.Contains(Saved(), b => b.Name == "Admin renamed");

            ClickButton("Delete", 0);
            Cut.Find("form").Submit();

            Assert.DoesNotContain(Saved(), b => b.Name == "User menu");
            // 8 is the 9 seeded buttons less the one deleted.
            Assert.Equal(8, Saved().Count);
        }

        [Fact]
        public void BackInvokesJobDone()
        {
            ClickButton("Back to");

            Assert.True(JobDone);
        }
    }
}
