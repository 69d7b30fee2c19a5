/*
 * Applies pending Entity Framework Core migrations when the component initialises and, if the Sets
 * table is empty, seeds action types and then four menu sets with their rows and buttons. The
 * seeding order matters: sets are created first, then rows that need a set ID, then buttons that
 * need a row ID. Each create helper saves at once so its entity carries its saved key before the
 * next step. Progress and errors are written to Message and Message2, which the render tree shows
 * as two headings above a nested theme initialiser.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using MenuRCL.Data;
using MenuRCL.Models.Menu;

namespace MenuRCL.Components
{
    public class InitialiseMenuRCL : ComponentBase
    {
        [Inject]
        MenuDbContext _context { get; set; }
        public string Message { get; set; } = "";
        public string Message2 { get;set; } = "";

        protected override async Task OnInitializedAsync()
        {
            // https://learn.microsoft.com/en-us/ef/ef6/modeling/code-first/migrations/existing-database
            // Need to manually initialise data for a restart into an existing database
            Message = "Migrating entities to database and seeding data for menus ";
            // Runs before the try block, so a migration failure is not caught here and propagates
            // out of initialisation instead of being shown in Message.
            _context.Database.Migrate();

            // An exception from the lookup or seeding replaces the first heading, and Message2
            // below is then left empty.
            try
            {
                List<Set> lookUps = _context.Sets.ToList();
                // Seeding happens only when no set exists at all. A database with even one set
                // skips both seeders, including the action types.
                if (lookUps.Count == 0)
                {
                    // Need to create data
                    SeedAction();
                    SeedMenuSet();
                }
            }
            catch (Exception ex)
            {
                // Joins the outer and inner exception texts, for example "outer text---- inner
                // text", so the heading shows the underlying database error as well.
                Message = ex.Message + (ex.InnerException == null ? "" : "---- " + ex.InnerException.Message);
                return;
            }
            // Set only when the try block finishes without reaching the catch. Button save
            // failures are caught inside GetOrCreateButton, so they do not stop this message.
            Message2 = "Complete!  You can now remove the reference to 'InitialiseMenuRCL'";
        }
        //==========================================
        // ActionToTake
        public bool SeedAction()
        {
            //--------------------------
            List<ActionToTake> List = _context.ActionToTakes.ToList();
            if (List.Count == 0)
            {
                // These IDs are stored as ActionToTakeID on buttons. Menu.OnSubmitMenu switches on
                // "Page", "Comp" and "Menu"; the other two have no case there.
                _context.ActionToTakes.Add(new ActionToTake { ID = "Page", Name = "Razor page in startup project", Sequence = 10 });
                _context.ActionToTakes.Add(new ActionToTake { ID = "Comp", Name = "Component in any project", Sequence = 20 });
                _context.ActionToTakes.Add(new ActionToTake { ID = "Menu", Name = "Menu", Sequence = 30 });
                _context.ActionToTakes.Add(new ActionToTake { ID = "WWW", Name = "WWW page", Sequence = 40 });
                _context.ActionToTakes.Add(new ActionToTake { ID = "Blank", Name = "Blank", Sequence = 50 });
                // One SaveChanges commits all five rows together, and only when the table was
                // empty.
                _context.SaveChanges();
            }
            //-------------------------
            return true;
        }
        //-------------------------------------------------
        public bool SeedMenuSet()
        {
            //-------------------------
            int setID = 0;
            int setID1 = 0;
            int setID2 = 0;
            int setID3 = 0;
            int rowID = 0;
            // Each call returns the existing ID when a set with that name is already present, so
            // reruns do not duplicate sets.
            setID = GetOrCreateSet("Main menu", 5, 10);
            setID1 = GetOrCreateSet("User menu", 5, 20);
            setID2 = GetOrCreateSet("Admin menu", 5, 30);
            setID3 = GetOrCreateSet("Developer menu", 5, 30);

            rowID = GetOrCreateRow(setID, 1, "Common items");
            GetOrCreateButton(rowID, 1, "User menu", "Menu", "User menu", "", "Typical functions for users", @"People/User.png");
            GetOrCreateButton(rowID, 2, "Admin menu", "Menu", "Admin menu", "", setID2.ToString(), @"People/Administrator.png");
            GetOrCreateButton(rowID, 3, "Developer menu", "Menu", "Developer menu", "", setID3.ToString(), @"People/Developer.png");

            rowID = GetOrCreateRow(setID1, 1, "Common items");
            GetOrCreateButton(rowID, 1, "User Actions", "Menu", "User menu", "", setID1.ToString(), @"People/UserActions.png");
            GetOrCreateButton(rowID, 2, "My profile", "Menu", "Admin menu", "", setID2.ToString(), @"People/Profile.png");

            rowID = GetOrCreateRow(setID2, 1, "Common items");
            GetOrCreateButton(rowID, 1, "Dummy admin 1", "Menu", "User menu", "", "Sort of thing a user would do", @"People/UserActions.png");
            GetOrCreateButton(rowID, 2, "Dummy admin 2", "Menu", "Admin menu", "", "Something else for a user", @"People/Profile.png");

            rowID = GetOrCreateRow(setID3, 1, "Common items");
            GetOrCreateButton(rowID, 1, "Build menus", "Comp", "Menu set", @"MenuRCL\Components\MenuSetList.razor", "", @"Concepts/Menu.png");
            GetOrCreateButton(rowID, 2, "Themes", "Comp", "Theme set", @"ThemeRCL\Components\ThemeSetList.razor", "", @"Concepts/Theme.png");
            //-------------------------
            return true;
        }
        //-------------------------
        private int GetOrCreateSet(string name, int cols,int sequence)
        {
            // Sets are matched by Name alone; if several share a name, the first one returned is
            // used.
            Set e = _context.Sets.Where(r => r.Name == name).FirstOrDefault();
            if (e != null)
            {
                return e.ID;
            }
            else
            {
                e = new Set
                {
                    Name = name,
                    Heading = name,
                    Columns = cols,
                    Orientation = "Horizontal",
                    Sequence = sequence
                };
                _context.Sets.Add(e);
                // Saved immediately so that e.ID holds the stored key, which the caller passes on
                // as the parent of the next rows.
                _context.SaveChanges();

                return e.ID;
            }
        }
        //-------------------------
        private int GetOrCreateRow(int setID, int pos, string name)
        {
            // A row's identity is its set plus its name; the position is not part of the match, so
            // an existing row keeps its old position.
            Row e = _context.Rows.Where(r => r.SetID == setID && r.Name == name).FirstOrDefault();
            if (e != null)
            {
                return e.ID;
            }
            else
            {
                e = new Row
                {
                    SetID = setID,
                    RowPosition = pos,
                    Name = name,
                    UseNameAsHeading = true
                };
                _context.Rows.Add(e);
                _context.SaveChanges();

                return e.ID;
            }
        }
        //-------------------------
        private int GetOrCreateButton(int rowID, int pos,
          string name, string actionToTake, string actionDetail, string actionPath, string toolTip, string imagePath)
        {
            // A button's identity is its row plus its name, so the same name can appear in
            // different rows.
            MenuButton e = _context.Buttons.Where(r => r.RowID == rowID && r.Name == name).FirstOrDefault();
            if (e != null)
            {
                return e.ID;
            }
            else
            {
                // Image paths are resolved relative to EnvironmentData.RCLWWWRoot, for example the
                // root plus "People/User.png".
                string configFileRoot = Data.EnvironmentData.RCLWWWRoot;
                string fPath = System.IO.Path.Combine(configFileRoot, imagePath);
                // If the file is missing or cannot be read, the empty catch keeps this two-byte
                // array and the button is still created.
                byte[] image = new byte[2] ;
                try
                {
                    image = System.IO.File.ReadAllBytes(fPath);
                }
                catch (Exception)
                {
                }

                // Takes the text after the last dot as the image subtype: "People/User.png" gives
                // "png" and MimeType "image/png". With no dot, LastIndexOf gives -1, so the whole
                // path is used.
                string sType = imagePath.Substring(imagePath.LastIndexOf(".") + 1);

                e = new MenuButton
                {
                    RowID = rowID,
                    Position = pos,
                    Name = name,
                    ToolTip = toolTip,
                    ActionToTakeID = actionToTake,
                    Parameter = "",
                    MimeType = "image/" + sType,
                    ActionDetail = actionDetail,
                    ActionPath = actionPath,
                    Image = image
                };
                _context.Buttons.Add(e);
                try
                {
                    _context.SaveChanges();
                }
                catch (Exception ex)
                {
                    // A failed save is recorded in the first heading, and the method still returns
                    // e.ID so seeding carries on with the next button.
                    Message = ex.Message;
                    if (ex.InnerException != null)
                    {
                        Message = Message + "---- " + ex.InnerException.Message;
                    }
                }

                return e.ID;
            }
        }
        //-------------------------
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders the two status headings, then embeds the theme initialiser so its own setup
            // runs from this same page.
            builder.OpenElement(0, "h3");
            builder.AddContent(1, Message);
            builder.CloseElement();
            builder.AddMarkupContent(2, "\r\n");
            builder.OpenElement(3, "h3");
            builder.AddContent(4, Message2);
            builder.CloseElement();
            builder.AddMarkupContent(5, "\r\n");
            builder.OpenComponent<ThemeRCL.Components.InitialiseThemeRCL>(6);
            builder.CloseComponent();
        }
    }
}
