/*
 * Shows one menu set, chosen by the Set parameter, as rows of image buttons, and navigates when a
 * button is clicked. Initialisation loads the set's rows and all of its buttons in two queries.
 * Rendering groups the buttons under their rows by RowID. A click reloads the button by ID and
 * builds a navigation path from its action type. A nested GetCSS component returns extra CSS
 * through a callback, and this CSS is appended to the page's style element.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using MenuRCL.Data;
using MenuRCL.Models;
using MenuRCL.Models.Menu;

namespace MenuRCL.Components
{
    public class Menu : ComponentBase
    {
        [Inject]
        NavigationManager _navManager { get; set; }
        [Inject]
        MenuDbContext _context { get; set; }
        [Parameter]
        public string Set { get; set; } = "Main menu";
        string MenuSetHeading = "";
        protected override async Task OnInitializedAsync()
        {
            IOrderedQueryable<Row> ordRows = _context.Rows
              .Include(r => r.Set)
              .Where(x=>x.Set.Name == Set)
              .OrderBy(x=>x.RowPosition);
            Rows = await ordRows.ToListAsync();
            if (Rows == null)
            {
                MenuSetHeading = "Menu set not found";
            }
            else
            {
                // An unknown set name and a set with no rows both give an empty list, so both show
                // "No rows found in menu set".
                if (Rows.Count>0)
                {
                    MenuSetHeading = Rows[0].Set.Name;
                }
                else
                {
                    MenuSetHeading = "No rows found in menu set";
                }
            }

            // Buttons for the whole set are ordered by Position across all rows. Filtering them
            // per row during rendering keeps that order within each row.
            IOrderedQueryable <MenuButton> ordBtns = _context.Buttons
              .Include(b => b.Row.Set)
              .Where(b=>b.Row.Set.Name == Set)
              .OrderBy(b=>b.Position);
            Buttons = await ordBtns.ToListAsync();
            return;
        }
        private void OnSubmitMenu(int id)
        {
            // Reads the button again from the database rather than from the loaded list, so the
            // action reflects the current stored values.
            MenuButton? btn = _context.Buttons.Where(b => b.ID == id).FirstOrDefault();                      

            if (btn != null)
            {
                switch (btn.ActionToTakeID)
                {
                    case "Page":
                        // Worked example: "Host\Pages\Admin\Users.razor" becomes
                        // "Host/Pages/Admin/Users.razor", then "Admin/Users.razor", then
                        // "Admin/Users". With Parameter "5" it becomes "Admin/Users/5". Passing
                        // true forces a full page load.
                        string pagePath = btn.ActionPath.Replace("\\", "/");
                        pagePath = pagePath.Replace("Host/Pages/", "");
                        pagePath = pagePath.Replace(".razor", "");
                        pagePath = pagePath.Replace(".cshtml", "");
                        if (btn.Parameter != "")
                        {
                            pagePath = pagePath + "/" + btn.Parameter;
                        }
                        _navManager.NavigateTo(pagePath, true);
                        break;
                    case "Comp":
                        // For the seeded "MenuRCL\Components\MenuSetList.razor" this produces
                        // "/SPA/Comp;MenuRCL|Components|MenuSetList".
                        string path = btn.ActionPath.Replace(".razor", "");
                        path = path.Replace("\\", "|");
                        _navManager.NavigateTo("/SPA/Comp;" + path, true); 
                        break;
                    case "Menu":
                        // An empty ActionDetail does nothing. Seeded buttons such as "User menu"
                        // go to "/SPA/Menu;User menu". Action IDs without a case fall through with
                        // no navigation.
                        if (btn.ActionDetail != "")
                        {
                            _navManager.NavigateTo("/SPA/Menu;" + btn.ActionDetail, true);
                        }
                        break;
                }
            }
        }
        private string ConvertToImage(byte[] image, string mimeType)
        {
            string imageBase64Data = Convert.ToBase64String(image);
            // The placeholders are swapped on purpose: {1} is the MIME type and {0} is the data,
            // giving "data:image/png;base64,<data>".
            string imageSrc = string.Format("data:{1};base64,{0}", imageBase64Data, mimeType);
            return imageSrc;
        }
        List<MenuButton> Buttons = new();
        List<Row> Rows = new();

        string CSS = "";
        /// <summary>
        /// Called by GetCSS through an EventCallback created with this component as receiver, so
        /// Menu re-renders with the new CSS after it runs.
        /// </summary>
        private void CSSReturned(string css)
        {
            CSS = css;
        }

        /// <summary>
        /// These class names are applied to each button and its title in BuildRenderTree.
        /// </summary>
        private const string ButtonStyles = @"
    .lantatroBtn {
        position: relative;
        width: 60%;
        height: 160px;
        margin-bottom: 5%;
        border: none;
        padding: 0;
        background: none;
    }

        .lantatroBtn img {
            display: inline-flex;
            vertical-align: top;
            border-radius: 3px;
            max-width:100%;
            max-height:100%;
        }

    .lantatroTitle {
        font-size: 14px;
    }

    ";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The fixed button styles go in as raw markup, and the returned CSS follows as content
            // in the same style element.
            builder.OpenElement(0, "style");
            builder.AddMarkupContent(1, ButtonStyles);
            builder.AddContent(2, CSS);
            builder.CloseElement();

            builder.OpenElement(3, "h1");
            builder.AddContent(4, MenuSetHeading);
            builder.CloseElement();

            // The CSS lookup always uses "Menus", whatever the Set parameter is.
            builder.OpenComponent<ThemeRCL.Components.GetCSS>(5);
            builder.AddAttribute(6, "MenuSetName", "Menus");
            builder.AddAttribute(7, "ReturnedCSS", EventCallback.Factory.Create<string>(this, CSSReturned));
            builder.CloseComponent();

            foreach (Row row in Rows)
            {
                // Rows without UseNameAsHeading still render their button row, just without an h2.
                if (row.UseNameAsHeading)
                {
                    builder.OpenElement(8, "div");
                    builder.AddAttribute(9, "class", "row");
                    builder.OpenElement(10, "h2");
                    builder.AddContent(11, row.Name);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "row");
                foreach (MenuButton btn in Buttons.Where(b => b.RowID == row.ID))
                {
                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "class", "col-md-2");
                    builder.OpenElement(16, "button");
                    // The foreach variable is fresh on each iteration, so each lambda passes its
                    // own button's ID.
                    builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSubmitMenu(btn.ID)));
                    builder.AddAttribute(18, "title", btn.ToolTip);
                    builder.AddAttribute(19, "class", "MenuButton lantatroBtn");
                    builder.OpenElement(20, "div");
                    builder.AddAttribute(21, "style", "max-width:100px;");
                    builder.OpenElement(22, "img");
                    // The data URL is rebuilt from the stored bytes on every render.
                    builder.AddAttribute(23, "src", ConvertToImage(btn.Image, btn.MimeType));
                    builder.CloseElement();
                    builder.AddMarkupContent(24, "<br>");
                    builder.OpenElement(25, "div");
                    builder.AddAttribute(26, "class", "lantatroTitle");
                    builder.AddContent(27, btn.Name);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }
    }
}
