/*
 * Lists the menu buttons stored for one parent row and lets a user add, edit or delete them
 * through one form, with the whole render tree built by hand in C#. OnInitializedAsync loads the
 * row's buttons, every action and every set from the injected MenuDbContext, then walks a
 * directory on disk to build a tree of .razor and .cshtml files for the destination picker.
 * ShowList switches between the table and the form: AddItem, EditItem and DeleteItem fill myModel,
 * set Mode and the submit button, and HandleValidSubmit adds, updates or removes according to Mode
 * before reloading everything. The chosen action, through ActionChanged, decides whether the file
 * tree (Page, Comp) or the set list (Menu) appears, and TreeviewChanged and MenuChanged write that
 * choice into ActionPath, ActionDetail and Parameter. The tree nodes, the file list and
 * SelectedPath are static, so every instance in the process shares them and each initialization
 * rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using MenuRCL.Data;
using MenuRCL.Models.Menu;
using MudBlazor;
using static ThemeRCL.Classes.Theme;
namespace MenuRCL.Components
{
    /// <summary>
    /// A component with no markup file; every element is emitted from BuildRenderTree and
    /// BuildEditForm below.
    /// </summary>
    public class ButtonList : ComponentBase
    {
        /// <summary>
        /// The one context serves every query and save of the component; the entities it returns
        /// stay tracked, and Cancel and HandleValidSubmit work on that tracked state.
        /// </summary>
        [Inject] private MenuDbContext _context { get; set; }

        /// <summary>
        /// ParentName and ParentType are used only as text in the list heading and on the back
        /// button.
        /// </summary>
        [Parameter] public string ParentName { get; set; } = "";
        /// <summary>
        /// Filters the buttons loaded and becomes RowID of each new button, so buttons added here
        /// join the row this list shows.
        /// </summary>
        [Parameter] public int ParentID { get; set; }
        [Parameter] public string ParentType { get; set; } = "";
        /// <summary>
        /// Raised by BackToParent so the parent can leave this list.
        /// </summary>
        [Parameter] public EventCallback<int> JobDone{ get; set; }

        List<MenuButton> Buttons = new List<MenuButton>();
        List<ActionToTake> Actions = new List<ActionToTake>();
        List<Set> Sets = new List<Set>();

        /// <summary>
        /// Data URL of the image in the form's preview, built by CreateDisplayImage.
        /// </summary>
        private string imgUrl { get; set; } = string.Empty;
        private bool ShowList = true;
        /// <summary>
        /// One of "", "Adding", "Editing", "Deleting" or "Missing"; it heads the form, picks what
        /// HandleValidSubmit does and decides whether the Hidden box shows.
        /// </summary>
        private string Mode = "";
        private string Message { get; set; }
        private string buttonText = "";
        private string buttonClass = "";
        private IBrowserFile imgFile { get; set; }
        /// <summary>
        /// The action select's bound value; ActionChanged keeps it equal to myModel.ActionToTakeID.
        /// </summary>
        private string ActionToTake { get; set; }
        private int ItemID = 0;
        private MenuButton myModel = new MenuButton();
        /// <summary>
        /// Bytes of the image the preview last showed, set only by CreateDisplayImage;
        /// HandleValidSubmit copies them into Image on add and edit.
        /// </summary>
        private byte[] ImageBuffer = null;

        /// <summary>
        /// Runs at first load and again after every successful save, so the table, the pickers and
        /// the file tree are all rebuilt from the database and disk.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Only buttons whose RowID equals ParentID, in Position order.
            Buttons = await _context.Buttons.Where(r => r.RowID == ParentID)
                .OrderBy(b=>b.Position)
                .ToListAsync();
            Actions = await _context.ActionToTakes.ToListAsync();
            Sets = await _context.Sets
                .OrderBy(s => s.Name)
                .ToListAsync();
            // A synchronous directory walk; initialization does not finish until the tree is
            // built.
            LoadFolderStructure();
        }

        /// <summary>
        /// Sequence numbers are fixed per source position, the same on every loop pass, so Blazor's
        /// diff can match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The EndText class colours the FullPath text each tree item shows at its end, through
            // EndTextClass below.
            builder.AddMarkupContent(0, "<style>\r\n    .EndText {\r\n        color: white;\r\n    }\r\n</style>");
            // ShowList chooses between the table of buttons and the add, edit or delete form.
            if (ShowList)
            {
                builder.OpenElement(1, "h4");
                builder.AddContent(2, "Menu Buttons for ");
                builder.AddContent(3, ParentName);
                builder.CloseElement();
                if (Buttons == null)
                {
                    builder.AddMarkupContent(4, "<p><em>Loading... !</em></p>");
                }
                else
                {
                    builder.OpenElement(5, "div");
                    builder.AddAttribute(6, "class", "row");

                    builder.OpenElement(7, "div");
                    builder.AddAttribute(8, "class", "col-md-3");
                    builder.OpenElement(9, "button");
                    builder.AddAttribute(10, "class", "btn btn-link oi oi-plus");
                    builder.AddAttribute(11, "style", "font-size:larger");
                    // Handlers are created with this as receiver, so the component re-renders
                    // after each one runs.
                    builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddItem()));
                    builder.AddMarkupContent(13, "<span style=\"font-family:Arial\">&nbsp;Add new item</span>");
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(15, "div");
                    builder.AddAttribute(16, "class", "col-md-3");
                    builder.OpenElement(17, "button");
                    builder.AddAttribute(18, "class", "btn btn-link oi oi-arrow-thick-top");
                    builder.AddAttribute(19, "style", "font-size:larger");
                    builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BackToParent()));
                    builder.OpenElement(21, "span");
                    builder.AddAttribute(22, "style", "font-family:Arial");
                    builder.AddContent(23, "\u00A0Back to ");
                    builder.AddContent(24, ParentType);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();

                    builder.OpenElement(25, "table");
                    builder.AddAttribute(26, "class", "table");
                    builder.AddMarkupContent(27, "<thead><tr><th>Position</th>\r\n                    <th>Button text</th>\r\n                    <th>Tool tip</th>\r\n                    <th>Image</th>\r\n                    <th>Action</th>\r\n                    <th>Target</th>\r\n\r\n                    <th style=\"width:100px\"></th>\r\n                    <th></th></tr></thead>\r\n            ");
                    builder.OpenElement(28, "tbody");
                    // Each pass gets its own item, so each row's Edit and Delete lambdas carry
                    // that row's ID.
                    foreach (var item in Buttons)
                    {
                        builder.OpenElement(29, "tr");

                        builder.OpenElement(30, "td");
                        builder.AddContent(31, item.Position);
                        builder.CloseElement();

                        builder.OpenElement(33, "td");
                        builder.OpenElement(34, "label");
                        builder.AddAttribute(35, "title", item.ToolTip);
                        builder.AddContent(36, item.Name);
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.OpenElement(38, "td");
                        builder.AddContent(39, item.ToolTip);
                        builder.CloseElement();

                        builder.OpenElement(41, "td");
                        builder.OpenElement(42, "img");
                        // Each row's stored bytes are shown inline as a data URL, 30 pixels wide.
                        builder.AddAttribute(43, "src", ConvertToImage(item.Image, item.MimeType));
                        builder.AddAttribute(44, "width", "30");
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.OpenElement(46, "td");
                        // The Action column shows the action's ID and the Target column its
                        // ActionDetail, which is a set name or a file or folder title.
                        builder.AddContent(47, item.ActionToTakeID);
                        builder.CloseElement();

                        builder.OpenElement(49, "td");
                        builder.AddContent(50, item.ActionDetail);
                        builder.CloseElement();

                        builder.OpenElement(52, "td");
                        builder.OpenElement(53, "button");
                        builder.AddAttribute(54, "class", "btn btn-link oi oi-pencil");
                        // Edit and Delete both only open the form; nothing is written until it is
                        // submitted.
                        builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditItem(item.ID)));
                        builder.AddMarkupContent(56, "<span style=\"font-family:Arial;font-size:small;\">&nbsp;Edit</span>");
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.OpenElement(58, "td");
                        builder.OpenElement(59, "button");
                        builder.AddAttribute(60, "class", "btn btn-link oi oi-trash");
                        builder.AddAttribute(61, "style", "color:red");
                        builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteItem(item.ID)));
                        builder.AddMarkupContent(63, "<span style=\"font-family:Arial;font-size:small;\">&nbsp;Delete</span>");
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else
            {
                // While the form is open the heading is Adding, Editing or Deleting.
                builder.OpenElement(64, "h1");
                builder.AddContent(65, Mode);
                builder.CloseElement();

                builder.OpenElement(67, "h2");
                builder.AddAttribute(68, "style", "color:red;");
                // Message carries save and upload errors, in red above the form.
                builder.AddContent(69, Message);
                builder.CloseElement();

                // OnValidSubmit fires only after the DataAnnotationsValidator inside the form
                // accepts myModel.
                builder.OpenComponent<EditForm>(71);
                builder.AddAttribute(72, "Model", myModel);
                builder.AddAttribute(73, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
                // The EditContext passed in is ignored; the fields bind to myModel directly.
                builder.AddAttribute(74, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildEditForm(formBuilder)));
                builder.CloseComponent();

                // These numbers start past those used inside BuildEditForm, so no two positions
                // share one.
                builder.AddMarkupContent(228, "<br>");
                builder.OpenElement(229, "button");
                builder.AddAttribute(230, "class", "btn btn-link oi oi-home");
                builder.AddAttribute(231, "style", "color:red");
                builder.AddAttribute(232, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Cancel()));
                builder.AddMarkupContent(233, "<span style=\"font-family:Arial;\">&nbsp;Cancel</span>");
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Emits the form's fields into the EditForm; which groups appear depends on ShowTreeView,
        /// ShowMenuList and Mode, all set before rendering.
        /// </summary>
        private void BuildEditForm(RenderTreeBuilder builder)
        {
            // The validator reads data annotations on MenuButton, and the summary lists every
            // failure at the top.
            builder.OpenComponent<DataAnnotationsValidator>(75);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(77);
            builder.CloseComponent();

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "form-group");
            builder.AddMarkupContent(81, "<div class=\"col-md-6\"><label>Button text</label></div>");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "col-md-6");
            builder.OpenComponent<InputText>(84);
            builder.AddAttribute(85, "id", "name");
            // Each input gets Value, ValueChanged and ValueExpression; the expression names the
            // model field so validation messages attach to it.
            builder.AddAttribute(86, "Value", myModel.Name);
            builder.AddAttribute(87, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => myModel.Name = value));
            builder.AddAttribute(88, "ValueExpression", (Expression<Func<string>>)(() => myModel.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "form-group");
            builder.AddMarkupContent(92, "<div class=\"col-md-6\"><label>Tool tip</label></div>");
            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "col-md-6");
            builder.OpenComponent<InputText>(95);
            builder.AddAttribute(96, "id", "tooltip");
            builder.AddAttribute(97, "Value", myModel.ToolTip);
            builder.AddAttribute(98, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => myModel.ToolTip = value));
            builder.AddAttribute(99, "ValueExpression", (Expression<Func<string>>)(() => myModel.ToolTip));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "form-group");
            builder.AddMarkupContent(103, "<div class=\"col-md-2\"><label>Position</label></div>");
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "col-md-1");
            builder.OpenComponent<InputNumber<int>>(106);
            builder.AddAttribute(107, "id", "position");
            builder.AddAttribute(108, "Value", myModel.Position);
            builder.AddAttribute(109, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => myModel.Position = value));
            builder.AddAttribute(110, "ValueExpression", (Expression<Func<int>>)(() => myModel.Position));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "row col-md-6");
            // The file input is hidden; the MudButton below renders as a label for fileInput, so
            // clicking it opens the browser's file picker.
            builder.OpenComponent<InputFile>(114);
            builder.AddAttribute(115, "id", "fileInput");
            builder.AddAttribute(116, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnFileSelection));
            builder.AddAttribute(117, "hidden", true);
            builder.CloseComponent();
            builder.OpenElement(119, "div");
            builder.AddAttribute(120, "class", "col-md-3");
            builder.OpenComponent<MudButton>(121);
            builder.AddAttribute(122, "HtmlTag", "label");
            builder.AddAttribute(123, "Variant", Variant.Filled);
            builder.AddAttribute(124, "Color", Color.Success);
            builder.AddAttribute(125, "StartIcon", Icons.Material.Filled.CloudUpload);
            builder.AddAttribute(126, "for", "fileInput");
            builder.AddAttribute(127, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddMarkupContent(128, "\r\n                    Upload image\r\n                ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "row col-md-6");
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", "col-md-3");
            builder.OpenElement(134, "img");
            builder.AddAttribute(135, "style", "width:60px; height:80px");
            // Shows the stored image while editing or the newly chosen one after an upload.
            builder.AddAttribute(136, "src", imgUrl);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(138, "div");
            builder.AddAttribute(139, "class", "form-group");
            builder.AddMarkupContent(140, "<div class=\"col-md-2\"><label>Action to take - Go to:</label></div>");
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "col-md-3");
            // Bound to ActionToTake rather than the model, and its changes go through
            // ActionChanged so the picker groups update at once.
            builder.OpenComponent<InputSelect<string>>(143);
            builder.AddAttribute(144, "id", "rowTypeID");
            builder.AddAttribute(145, "class", "form-control");
            builder.AddAttribute(146, "ValueExpression", (Expression<Func<string>>)(() => ActionToTake));
            builder.AddAttribute(147, "Value", ActionToTake);
            builder.AddAttribute(148, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => ActionChanged(value)));
            builder.AddAttribute(149, "ChildContent", (RenderFragment)(optionBuilder =>
            {
                // The placeholder's value is -1; each real option's value is an action ID such as
                // Page, Comp or Menu.
                optionBuilder.AddMarkupContent(150, "<option value=\"-1\">-- Select action --</option>");
                foreach (var action in Actions)
                {
                    optionBuilder.OpenElement(151, "option");
                    optionBuilder.AddAttribute(152, "value", action.ID);
                    optionBuilder.AddContent(153, action.Name);
                    optionBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // The file tree and the Parameter box appear only for Page and Comp actions.
            if (ShowTreeView)
            {
                builder.OpenElement(154, "div");
                builder.AddAttribute(155, "class", "form-group");
                builder.OpenElement(156, "div");
                builder.AddAttribute(157, "class", "col-md-6");
                builder.OpenElement(158, "label");
                builder.AddContent(159, "Destination is: ");
                // SelectedPath is static, so this label shows the last file chosen in any
                // instance.
                builder.AddContent(160, SelectedPath);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(162, "div");
                builder.AddAttribute(163, "class", "col-md-6");
                builder.OpenComponent<MudPaper>(164);
                builder.AddAttribute(165, "Width", "800px");
                builder.AddAttribute(166, "Elevation", 0);
                builder.AddAttribute(167, "ChildContent", (RenderFragment)(paperBuilder =>
                {
                    paperBuilder.OpenComponent<MudTreeView<TreeItemData>>(168);
                    // The top-level nodes are wrapped again on each render, as MudTreeView
                    // expects.
                    paperBuilder.AddAttribute(169, "Items", Wrap(TreeItems));
                    // Selecting a node writes its path and title into the model through
                    // TreeviewChanged.
                    paperBuilder.AddAttribute(170, "SelectedValueChanged", EventCallback.Factory.Create<TreeItemData>(this, (TreeItemData i) => TreeviewChanged(i)));
                    paperBuilder.AddAttribute(171, "ItemTemplate", (RenderFragment<MudBlazor.TreeItemData<TreeItemData>>)(wrapped => itemBuilder =>
                    {
                        // The wrapper's Value is the component's own node; its children are
                        // wrapped the same way, so the template recurses down the tree.
                        TreeItemData contextTV = wrapped.Value!;
                        itemBuilder.OpenComponent<MudTreeViewItem<TreeItemData>>(172);
                        itemBuilder.AddAttribute(173, "Items", Wrap(contextTV.TreeItems));
                        itemBuilder.AddAttribute(174, "Value", contextTV);
                        itemBuilder.AddAttribute(175, "Icon", contextTV.Icon);
                        itemBuilder.AddAttribute(176, "Text", contextTV.Title);
                        itemBuilder.AddAttribute(177, "EndTextClass", "EndText");
                        itemBuilder.AddAttribute(178, "EndText", contextTV.FullPath);
                        itemBuilder.AddAttribute(179, "Expanded", contextTV.IsExpanded);
                        // Expansion is stored on the shared node, so it survives re-renders.
                        itemBuilder.AddAttribute(180, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => contextTV.IsExpanded = value));
                        itemBuilder.CloseComponent();
                    }));
                    paperBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(182, "div");
                builder.AddAttribute(183, "class", "form-group");
                builder.AddMarkupContent(184, "<div class=\"col-md-2\"><label>Parameter(s)</label></div>");
                builder.OpenElement(185, "div");
                builder.AddAttribute(186, "class", "col-md-3");
                // Free text stored in Parameter, shown for page and component destinations.
                builder.OpenComponent<InputText>(187);
                builder.AddAttribute(188, "id", "parameter");
                builder.AddAttribute(189, "Value", myModel.Parameter);
                builder.AddAttribute(190, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => myModel.Parameter = value));
                builder.AddAttribute(191, "ValueExpression", (Expression<Func<string>>)(() => myModel.Parameter));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            // For Menu actions, the set list writes the chosen set into the model through
            // MenuChanged.
            if (ShowMenuList)
            {
                builder.OpenElement(192, "div");
                builder.AddAttribute(193, "class", "form-group");
                builder.AddMarkupContent(194, "<div class=\"col-md-3\"><label>Select menu</label></div>");
                builder.OpenElement(195, "div");
                builder.AddAttribute(196, "class", "col-md-3");
                builder.OpenComponent<InputSelect<string>>(197);
                builder.AddAttribute(198, "id", "menuSetID");
                builder.AddAttribute(199, "class", "form-control");
                builder.AddAttribute(200, "ValueExpression", (Expression<Func<string>>)(() => MenuSetID));
                builder.AddAttribute(201, "Value", MenuSetID);
                builder.AddAttribute(202, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => MenuChanged(value)));
                builder.AddAttribute(203, "ChildContent", (RenderFragment)(optionBuilder =>
                {
                    optionBuilder.AddMarkupContent(204, "<option value=\"-1\">-- Select menu --</option>");
                    foreach (var set in Sets)
                    {
                        optionBuilder.OpenElement(205, "option");
                        optionBuilder.AddAttribute(206, "value", set.ID);
                        optionBuilder.AddContent(207, set.Name);
                        optionBuilder.CloseElement();
                    }
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            // The Hidden checkbox is offered only when editing an existing button.
            if (Mode == "Editing")
            {
                builder.OpenElement(208, "div");
                builder.AddAttribute(209, "class", "form-group");
                builder.AddMarkupContent(210, "<div class=\"col-md-2\"><label>Hidden</label></div>");
                builder.OpenElement(211, "div");
                builder.AddAttribute(212, "class", "col-md-3");
                builder.OpenComponent<InputCheckbox>(213);
                builder.AddAttribute(214, "id", "isHidden");
                builder.AddAttribute(215, "Value", myModel.IsHidden);
                builder.AddAttribute(216, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => myModel.IsHidden = value));
                builder.AddAttribute(217, "ValueExpression", (Expression<Func<bool>>)(() => myModel.IsHidden));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the Action form-group opened above, so the tree, set list and Hidden groups
            // render inside it.
            builder.CloseElement();

            builder.OpenElement(219, "div");
            builder.AddAttribute(220, "class", "row");
            builder.AddMarkupContent(221, "<div class=\"col-md-1\"></div>");
            builder.OpenElement(222, "div");
            builder.AddAttribute(223, "class", "col-md-1");
            // The submit button's text and class come from the mode, so Add, Update and Delete
            // share one button.
            builder.OpenElement(224, "button");
            builder.AddAttribute(225, "class", buttonClass);
            builder.AddAttribute(226, "type", "submit");
            builder.AddContent(227, buttonText);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Prepares the form for a new button: both pickers hidden, the set choice at "0", and a
        /// new model tied to this row through RowID.
        /// </summary>
        private void AddItem()
        {
            ShowList = false;
            Mode = "Adding";
            buttonText = "Add";
            buttonClass = "btn btn-primary";
            ActionToTake = "";
            ShowMenuList = false;
            ShowTreeView = false;
            MenuSetID = "0";
            myModel = new MenuButton();
            myModel.RowID = ParentID;
        }
        /// <summary>
        /// GetItem loads the button and sets the pickers from its action; the form opens only if
        /// the button was found.
        /// </summary>
        private void EditItem(int ID)
        {
            GetItem(ID);
            if (Mode != "Missing")
            {
                ShowList = false;
                Mode = "Editing";
                buttonText = "Update";
                buttonClass = "btn btn-primary";
                ActionToTake = myModel.ActionToTakeID;
            }
        }
        /// <summary>
        /// Opens the same form in delete mode with both pickers hidden; the row is removed only
        /// when the form is submitted.
        /// </summary>
        private Task DeleteItem(int ID)
        {
            GetItem(ID);
            if (Mode != "Missing")
            {
                ShowList = false;
                Mode = "Deleting";
                buttonText = "Delete";
                buttonClass = "btn btn-danger";
                ShowMenuList = false;
                ShowTreeView = false;
                ActionToTake = myModel.ActionToTakeID;
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Loads one button by ID and prepares the preview and pickers from it; Mode ends as
        /// "Missing" when no row has that ID and as "" otherwise, for the caller to overwrite.
        /// </summary>
        private void GetItem(int ID)
        {
            ItemID = ID;
            myModel = _context.Buttons
                .Where(r => r.ID == ID)
                .FirstOrDefault();
            if (myModel == null)
            {
                Mode = "Missing";
                buttonText = "";   
            }
            else
            {
                // Sets ImageBuffer to the stored bytes, so a save without a new upload writes the
                // same image back.
                CreateDisplayImage(myModel.Image, myModel.MimeType);
                ActionToTake = myModel.ActionToTakeID;
                // Page and Comp actions keep their destination in ActionPath, and Menu actions
                // keep the set ID in Parameter. Seeded Menu buttons hold no set ID, so they keep
                // the set name in ActionDetail as it is.
                if (ActionToTake == "Page" || ActionToTake == "Comp")
                {
                    // Page and Comp actions show their stored path as the current destination.
                    SelectedPath = myModel.ActionPath;
                }
                else if (ActionToTake == "Menu" && myModel.Parameter != "")
                {
                    // Restores MenuSetID so the set list selects the stored set, and refreshes
                    // ActionDetail from that set's name.
                    MenuChanged(myModel.Parameter);
                }
                // Turns on the picker matching the stored action, so the form opens with the tree
                // or the set list already shown.
                ActionChanged(ActionToTake);
                Mode = "";
            }
        }

        private void Cancel()
        {
            // Reloading a stored button undoes its unsaved edits, in the list too, and clearing the
            // tracker drops a failed save, so the next save writes neither. Mode and the picker
            // flags stay as they are until the next Add, Edit or Delete.
            if (Mode != "Adding")
                _context.Entry(myModel).Reload();
            _context.ChangeTracker.Clear();
            myModel = new MenuButton();
            ShowList = true;
        }

        private void OpenChild(int ID)
        {

        }
        /// <summary>
        /// Hands control to the parent through JobDone; this component's own state is left as it
        /// is.
        /// </summary>
        private void BackToParent()
        {
            JobDone.InvokeAsync();
        }

        /// <summary>
        /// Runs only after validation passes; Mode decides whether myModel is added, updated or
        /// removed.
        /// </summary>
        private async Task HandleValidSubmit()
        {
            // Null text fields are stored as empty strings, so a field left blank saves as ""
            // rather than null.
            if (myModel.ActionDetail == null)
            {
                myModel.ActionDetail = "";
            }
            if (myModel.ActionPath == null)
            {
                myModel.ActionPath = "";
            }
            if (myModel.Parameter == null)
            {
                myModel.Parameter = "";
            }
            if (myModel.ToolTip == null)
            {
                myModel.ToolTip = "";
            }
            if (myModel.MimeType == null)
            {
                myModel.MimeType ="";
            }
            try
            {
                if (Mode == "Adding")
                {
                    // Image is taken from ImageBuffer, the bytes the preview last showed, whether
                    // chosen by upload or loaded by GetItem.
                    myModel.Image = ImageBuffer;
                    _context.Buttons.Add(myModel);
                }
                else if (Mode == "Editing")
                {
                    myModel.Image = ImageBuffer;
                    // Attaching as Modified marks every property changed, so the update writes the
                    // whole row, Image included.
                    _context.Attach(myModel).State = EntityState.Modified;
                }
                else if (Mode == "Deleting")
                {
                    // The entity removed is the one GetItem loaded for DeleteItem.
                    _context.Buttons.Remove(myModel);
                }
                try
                {
                    await _context.SaveChangesAsync();
                }
                catch (Exception ex)
                {
                    // A failed save keeps the form open with the error, to be corrected or
                    // cancelled.
                    string inner = ex.InnerException?.Message;
                    Message = "Exception - " + ex.Message + (inner == null ? "" : "Inner exception - " + inner);
                    return;
                }
                
                // Reloads the buttons, actions, sets and file tree, then clears the preview so the
                // next form starts empty.
                await OnInitializedAsync();
                imgUrl = null;
                Message = "";
                ShowList = true;

            }
            catch(Exception ex)
            {
                // Reached when Add, Attach, Remove or the reload throws; the form stays open with
                // the message.
                Message = "Exception - " + ex.Message;
            }
        }

        /// <summary>
        /// Shows the picker for the chosen action and stores the action in the model and the
        /// select's field.
        /// </summary>
        private void ActionChanged(string id)
        {
            ShowTreeView = false;
            ShowMenuList = false;
            // Page or Comp shows the file tree, Menu shows the set list; any other value, the
            // placeholder -1 included, hides both and is still stored in ActionToTakeID.
            if (id == "Page" || id == "Comp")
            { 
                ShowTreeView = true; 
            }
            else if (id == "Menu")
            {
                ShowMenuList = true;
            }
            ActionToTake = id;
            myModel.ActionToTakeID = id;
        }

        /// <summary>
        /// Records the chosen set: Parameter gets the set ID and ActionDetail the set's name.
        /// </summary>
        private void MenuChanged(string id)
        {
            // A null id leaves the previous MenuSetID in place.
            if (id != null)
            {
                MenuSetID = id;
            }
            // For id "7", Parameter becomes "7" and ActionDetail the name of set 7, or "Not found"
            // if no set has that ID.
            if (id != "-1")
            {
                myModel.Parameter = id;
                // The lookup converts MenuSetID to an integer and takes the first set with that
                // ID.
                Set isFound = _context.Sets
                    .Where(s => s.ID == Convert.ToInt32(MenuSetID))
                    .FirstOrDefault();
                if (isFound != null)
                {
                    myModel.ActionDetail = isFound.Name;
                }
                else
                {
                    myModel.ActionDetail = "Not found";
                }
            }
            else
            {
                // Choosing the placeholder -1 clears both the set name and the set ID.
                myModel.ActionDetail = "";
                myModel.Parameter = "";
            }
            

        }
        /// <summary>
        /// Stores the selected tree node as the button's destination; the return value is discarded
        /// by the event callback.
        /// </summary>
        private TreeItemData TreeviewChanged(TreeItemData myItem)
        {
            // A null node or one with an empty FullPath leaves the model unchanged.
            if(myItem == null || myItem.FullPath == "")
            {
                return myItem;
            }
            // ActionPath and ActionDetail are set for folders and files alike.
            myModel.ActionPath = myItem.FullPath;
            myModel.ActionDetail = myItem.Title;
            // Only titles ending in lower-case .razor or .cshtml show as the destination; choosing
            // a folder resets the label.
            if (myItem.Title.EndsWith(".razor") || myItem.Title.EndsWith(".cshtml"))
            {
                SelectedPath = myItem.FullPath;
            }
            else
            {
                SelectedPath = "not provided yet"; 
            }
          return myItem;
        }
        private async Task  OnFileSelection(InputFileChangeEventArgs e)
        {
           
            try
            {

                imgFile = e.File;
                // The buffer is sized from the size the browser reports, before any bytes are
                // read. It replaces ImageBuffer only once it is read in full.
                byte[] buffer = new byte[imgFile.Size];
                // OpenReadStream allows at most 512,000 bytes and throws for a larger file before
                // any read; the catch below tells that case apart by its message.
                using var stream = imgFile.OpenReadStream(512000);
                int totalRead = 0;
                // ReadAsync may return fewer bytes than asked, so reading repeats until the buffer
                // is full or a read returns 0.
                while (totalRead < buffer.Length)
                {
                    int read = await stream.ReadAsync(buffer, totalRead, buffer.Length - totalRead);
                    if (read == 0)
                        break;
                    totalRead += read;
                }
                // The new bytes and type replace the model's image, and CreateDisplayImage updates
                // ImageBuffer and the preview to match.
                myModel.Image = buffer;
                myModel.MimeType = imgFile.ContentType;
                CreateDisplayImage(myModel.Image, myModel.MimeType);
            }
            catch (Exception ex)
            {
                // Only an exception whose lower-cased text contains "exceeds the maximum" gets the
                // size message; any other shows its own text and inner message.
                if (ex.Message.ToLower().Contains("exceeds the maximum"))
                {
                    Message = "Maximum file size of 512,000 bytes exceeded.  Try changing the size or resolution.";
                }
                else
                {
                    Message = "Exception - " + ex.Message;
                    if (ex.InnerException != null)
                    {
                        string inner = ex.InnerException.Message;
                        Message = Message + "Inner exception - " + inner;
                    }
                }
            }
            
        }

        /// <summary>
        /// Keeps the bytes for saving and builds the preview URL; for type image/png, imgUrl is
        /// data:image/png;base64, followed by the Base64 of the bytes.
        /// </summary>
        private void CreateDisplayImage(byte[] image, string imageType)
        {
            ImageBuffer = image;
            imgUrl = "data:" + imageType + ";base64," + Convert.ToBase64String(ImageBuffer);
        }
        /// <summary>
        /// Builds the data URL for a table row without touching ImageBuffer or the preview.
        /// </summary>
        private string ConvertToImage(byte[] image, string mimeType)
        {
            string imageBase64Data = Convert.ToBase64String(image);
            // The format puts {1}, the MIME type, before {0}, the Base64 text, giving
            // data:type;base64,text.
            string imageDataURL = string.Format("data:{1};base64,{0}", imageBase64Data, mimeType);
            return imageDataURL;
        }

        public Classes.FileDetails fd = new Classes.FileDetails();
        public string StartDirectory { get; set; } = "";
        /// <summary>
        /// Static; WalkDirectoryTree cuts this many characters, plus one, from the front of each
        /// file's full name.
        /// </summary>
        static int LengthOfRedundantPath = 0;
        /// <summary>
        /// The selected set's ID as text; the set list binds to it.
        /// </summary>
        private string MenuSetID = "0";
        private bool ShowTreeView = false;
        private bool ShowMenuList = false;
        /// <summary>
        /// Static, so one destination label is shared by every instance in the process.
        /// </summary>
        static string SelectedPath = "not provided yet";
        /// <summary>
        /// Fills the static file tree: walks from StartDirectory into the static fileList, then
        /// turns that list into nested folder and file nodes.
        /// </summary>
        protected void LoadFolderStructure()
        {
            // in Blazor, the root directory is \..
            StartDirectory = System.IO.Directory.GetCurrentDirectory();
            // StartDirectory becomes the Start part that StripLastPanel returns for the current
            // directory, and the walk begins there.
            Classes.PathSplit ps = Classes.SystemIO.StripLastPanel(StartDirectory);
            StartDirectory = ps.Start;
            fd.Path = StartDirectory;
            // LengthOfRedundantPath is the length of the Path part returned for StartDirectory.
            ps = Classes.SystemIO.StripLastPanel(StartDirectory);
            LengthOfRedundantPath = ps.Path.Length;
            System.IO.DirectoryInfo root = new System.IO.DirectoryInfo(StartDirectory);
            
            // The list and counter are reset before the walk, so IDs restart at 1 and a second
            // load does not add its files twice.
            InterimStructureID = 0;
            fileList = new List<InterimStructure>();
            WalkDirectoryTree(root);
            
            // Nodes are made only after the whole walk, since LoopThroughInterim reads the
            // finished fileList.
            LoopThroughInterim();
        }

        /// <summary>
        /// Filled by WalkDirectoryTree and read by LoopThroughInterim; static and shared by every
        /// instance.
        /// </summary>
        static IList<InterimStructure> fileList = new List<InterimStructure>();
        static int InterimStructureID = 0;
        /// <summary>
        /// The tree's top-level nodes; static, cleared and rebuilt by each LoopThroughInterim.
        /// </summary>
        static HashSet<TreeItemData> TreeItems { get; set; } = new HashSet<TreeItemData>();
        /// <summary>
        /// MudBlazor's tree takes its nodes wrapped, each wrapper's Value being the node.
        /// </summary>
        static List<MudBlazor.TreeItemData<TreeItemData>> Wrap(HashSet<TreeItemData> nodes)
        {
            // Builds a new list on each call; the wrapped nodes are the same objects, so their
            // IsExpanded and children persist.
            return nodes.Select(n => new MudBlazor.TreeItemData<TreeItemData> { Value = n }).ToList();
        }

        /// <summary>
        /// A node of the destination tree; folders hold children in TreeItems, file nodes have
        /// none, and FullPath is what a selection stores.
        /// </summary>
        public class TreeItemData
        {
            public string Title { get; set; }
            public string Icon { get; set; }
            public bool IsFolder { get; set; }
            public string Path { get; set; }
            public string FullPath { get; set; }
            public bool IsExpanded { get; set; }
            public HashSet<TreeItemData> TreeItems { get; set; }
            public TreeItemData(string title, string icon, bool isFolder, string path, string fullPath)
            {
                Title = title;
                Icon = icon;
                IsFolder = isFolder;
                Path = path;
                FullPath = fullPath;
                // Every node starts with an empty child set, so the searches and the item template
                // can enumerate children without creating it.
                TreeItems = new HashSet<TreeItemData>();
            }

        }
        /// <summary>
        /// One .razor or .cshtml file found by the walk: FullPath is its name less the prefix, Path
        /// the Start part of that, PathParts Path split on backslashes, Page the last part.
        /// </summary>
        public class InterimStructure
        {
            public string Path { get; set; }
            public string FullPath { get; set; }
            public string[] PathParts { get; set; }
            public string Page { get; set; }
            public int ID { get; set; }
        }
        /// <summary>
        /// Two passes over fileList: the first builds every folder node, the second hangs each file
        /// under its folder, so every file's folder exists before files are placed.
        /// </summary>
        static void LoopThroughInterim()
        {
            TreeItems.Clear();
            
            foreach (InterimStructure item in fileList)
            {
                // FindOrCreateFolder walks the whole path itself, so only the first call for an
                // item can add folders; the repeats find each folder already there.
                for (int i = 0; i < item.PathParts.Length; i++)
                {
                    FindOrCreateFolder(item);
                }
            }

            // files
            foreach (InterimStructure item in fileList)
            {
                // Folder paths carry a leading backslash, so one is added before matching; a Path
                // of App\Pages puts the file under the node built for \App\Pages.
                MenuItemFound found = FindFolder("\\" + item.Path);
                if (found != null)
                {
                    // A file whose folder was not found is left out of the tree.
                    if (found.Result == 1)
                    {
                        found.TreeItem.TreeItems.Add(new(item.Page, MudBlazor.Icons.Material.Sharp.FilePresent, false, item.Path, item.FullPath));
                    }
                };
            }
        }

        /// <summary>
        /// Result is 1 with the node when a search finds one, and 0 with a null node when it does
        /// not.
        /// </summary>
        public class MenuItemFound
        {
            public int Result { get; set; }
            public TreeItemData TreeItem { get; set; }
        }
        /// <summary>
        /// Makes sure each folder level of the item's path has a node, adding missing ones at the
        /// top or under their parent.
        /// </summary>
        static MenuItemFound FindOrCreateFolder(InterimStructure interim)
        {
            MenuItemFound result = new MenuItemFound();
            string path = "";
            for (int i = 0; i < interim.PathParts.Length; i++)
            {
                // build MenuItem path manually as string
                path = path + @"\" + interim.PathParts[i];
                result = FindFolder(path);
                if (result.Result == 0)
                {
                    // The first level goes at the top of the tree with the Folder icon; deeper
                    // levels go under their parent with FolderOpen.
                    if (i == 0)
                    {
                        TreeItems.Add(new TreeItemData(interim.PathParts[i],MudBlazor.Icons.Material.Filled.Folder, true, path, path));
                    }
                    else
                    {
                        Classes.PathSplit ps = Classes.SystemIO.StripLastPanel(path);
                        // The parent is looked up at the Start part of path; a missing parent
                        // means the level is not added.
                        result = FindFolder(ps.Start);
                        if (result.Result == 0)
                        {
                            // didn't find a parent, not sure it's possible
                        }
                        else
                        {
                            result.TreeItem.TreeItems.Add(new(interim.PathParts[i], MudBlazor.Icons.Material.Filled.FolderOpen, true, path, path));
                        }
                    }
                }
                else
                {
                    // already exists
                }
            }
            // The last lookup's result is returned; LoopThroughInterim does not use it.
            return result;
        }
        /// <summary>
        /// Depth-first search: each top node is checked, then its whole subtree, before the next
        /// top node, and the first node whose Path equals path exactly is returned.
        /// </summary>
        private static MenuItemFound FindFolder(string path)
        {
            MenuItemFound interim = new MenuItemFound();
            // first look at top level
            foreach (TreeItemData item in TreeItems)
            {
                if (item.Path == path)
                {
                    interim.Result = 1;
                    interim.TreeItem = item;
                    return interim;
                }
                else
                {
                    interim = DecendTree(item, path);
                    if (interim.Result == 1)
                        return interim;
                }
            }
            // No node matched, so the result is reset to 0 and null.
            interim.Result = 0;
            interim.TreeItem = null;
            return interim;
        }

        /// <summary>
        /// Searches existingParent's descendants, not existingParent itself, returning the first
        /// exact Path match in depth-first order.
        /// </summary>
        public static MenuItemFound DecendTree(TreeItemData existingParent, string path)
        {
            MenuItemFound interim = new MenuItemFound();

            // test null is only required if an earlier test returned null
            if (existingParent.TreeItems != null)
            {
                foreach (TreeItemData item in existingParent.TreeItems)
                {
                    if (item.Path == path)
                    {
                        interim.Result = 1;
                        interim.TreeItem = item;
                        return interim;
                    }
                    else
                    {
                        interim = DecendTree(item, path);
                        if (interim.Result == 1)
                        {
                            return interim;
                        }
                    }
                }
            }
            // Nothing under this parent matched; the caller moves on to the next sibling.
            interim.Result = 0;
            interim.TreeItem = null;
            return interim;
        }
        // https://learn.microsoft.com/en-us/dotnet/standard/io/how-to-traverse-a-directory-tree

        static void WalkDirectoryTree(System.IO.DirectoryInfo root)
        {
            System.IO.FileInfo[] files = null;
            System.IO.DirectoryInfo[] subDirs = null;

            // First, process all the files directly under this folder
            try
            {
                files = root.GetFiles("*.*");
            }
            // This is thrown if even one of the files requires permissions greater
            // than the application provides.
            catch (UnauthorizedAccessException e)
            {
                // This code just writes out the message and continues to recurse.
                System.Console.WriteLine(e.Message);
            }

            catch (System.IO.DirectoryNotFoundException e)
            {
                System.Console.WriteLine(e.Message);
            }

            // Files and subfolders are handled only when the file list was read; a folder whose
            // files cannot be listed is not descended into.
            if (files != null)
            {
                foreach (System.IO.FileInfo fi in files)
                {
                    // accept .razor, .cshtml
                    if (fi.Name.ToLower().EndsWith(".razor") || fi.Name.ToLower().EndsWith(".cshtml") )
                    {
                        InterimStructure interimStructure = new InterimStructure();
                        // With a 20-character prefix, LengthOfRedundantPath is 20 and FullPath
                        // keeps the name from index 21, skipping the separator after the prefix.
                        interimStructure.FullPath = fi.FullName.Substring(LengthOfRedundantPath+1);
                        Classes.PathSplit ps = Classes.SystemIO.StripLastPanel(interimStructure.FullPath);
                        string[] paths = ps.Start.Split('\\');
                        interimStructure.PathParts = paths;
                        interimStructure.Page = ps.LastPanel;
                        interimStructure.Path = ps.Start;
                        // IDs rise by one per file in walk order, starting at 1 after
                        // LoadFolderStructure resets the counter.
                        InterimStructureID++;
                        interimStructure.ID = InterimStructureID;
                        fileList.Add(interimStructure);
                    }
                }

                // Now find all the subdirectories under this directory.
                subDirs = root.GetDirectories();

                foreach (System.IO.DirectoryInfo dirInfo in subDirs)
                {
                    // Resursive call for each subdirectory.
                    WalkDirectoryTree(dirInfo);
                }
            }
        }
    }
}
