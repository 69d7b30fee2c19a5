/*
 * Creates the five menu tables in dependency order: Me_Action and Me_Set first, then Me_Row under
 * a set, Me_Button under a row and an action, and Me_Log under a button. Each foreign key
 * cascades, so deleting a set removes its rows, their buttons and those buttons' log rows, and
 * deleting an action removes every button that takes it. Up also indexes each foreign key column.
 * Down drops the tables in reverse order, children first. The attributes bind the class to
 * MenuDbContext and give EF the migration id it records as applied.
 */
using MenuRCL.Data;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace MenuRCL.Migrations
{
    /// <summary>
    /// Creates the tables that MenuDbContextModelSnapshot describes. No column names a store type,
    /// so the provider picks its own for each CLR type.
    /// </summary>
    [DbContext(typeof(MenuDbContext))]
    [Migration("20220115000000_InitialCreate")]
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// The order of CreateTable calls matters, because each ForeignKey needs its principal
        /// table to exist already.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Me_Action's key is a string of up to 10 characters with no identity, so the seeding
            // code supplies each ID. Me_Button.ActionToTakeID has the same length so that it can
            // hold any key.
            migrationBuilder.CreateTable(
                name: "Me_Action",
                columns: table => new
                {
                    ID = table.Column<string>(maxLength: 10, nullable: false),
                    Name = table.Column<string>(maxLength: 100, nullable: false),
                    Obsolete = table.Column<bool>(nullable: false),
                    Sequence = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Me_Action", x => x.ID);
                });

            // ThemeSetID has no foreign key in this schema, so the database does not check it
            // against anything.
            migrationBuilder.CreateTable(
                name: "Me_Set",
                columns: table => new
                {
                    ID = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Columns = table.Column<int>(nullable: false),
                    Heading = table.Column<string>(maxLength: 100, nullable: false),
                    Name = table.Column<string>(maxLength: 20, nullable: false),
                    Obsolete = table.Column<bool>(nullable: false),
                    Orientation = table.Column<string>(maxLength: 20, nullable: false),
                    Sequence = table.Column<int>(nullable: false),
                    ThemeSetID = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Me_Set", x => x.ID);
                });

            // Each row belongs to one set through SetID.
            migrationBuilder.CreateTable(
                name: "Me_Row",
                columns: table => new
                {
                    ID = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Name = table.Column<string>(maxLength: 100, nullable: false),
                    Obsolete = table.Column<bool>(nullable: false),
                    RowPosition = table.Column<int>(nullable: false),
                    SetID = table.Column<int>(nullable: false),
                    UseNameAsHeading = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Me_Row", x => x.ID);
                    // Deleting a set also deletes its rows, and from there the rows' buttons and
                    // their log rows.
                    table.ForeignKey(
                        name: "FK_Me_Row_Me_Set_SetID",
                        column: x => x.SetID,
                        principalTable: "Me_Set",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // ActionDetail is the only string column in this schema with no maxLength, so it is
            // unbounded. Image allows up to 2,500,000 bytes, more than the 512,000-byte limit
            // ButtonListTests shows the editor enforcing.
            migrationBuilder.CreateTable(
                name: "Me_Button",
                columns: table => new
                {
                    ID = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ActionDetail = table.Column<string>(nullable: false),
                    ActionPath = table.Column<string>(maxLength: 100, nullable: false),
                    ActionToTakeID = table.Column<string>(maxLength: 10, nullable: false),
                    HideText = table.Column<bool>(nullable: false),
                    Image = table.Column<byte[]>(maxLength: 2500000, nullable: false),
                    IsHidden = table.Column<bool>(nullable: false),
                    MimeType = table.Column<string>(maxLength: 30, nullable: false),
                    Name = table.Column<string>(maxLength: 25, nullable: false),
                    Parameter = table.Column<string>(maxLength: 500, nullable: false),
                    Position = table.Column<int>(nullable: false),
                    RowID = table.Column<int>(nullable: false),
                    ToolTip = table.Column<string>(maxLength: 250, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Me_Button", x => x.ID);
                    // Cascade here means that deleting an action deletes every button that uses
                    // it, not just the link.
                    table.ForeignKey(
                        name: "FK_Me_Button_Me_Action_ActionToTakeID",
                        column: x => x.ActionToTakeID,
                        principalTable: "Me_Action",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                    // A button is reached by two cascade paths, from its action and from its row's
                    // set. The SqlServer identity annotations show SQL Server as the target, and
                    // SQL Server can refuse to create a foreign key with cascade when such
                    // multiple cascade paths exist.
                    table.ForeignKey(
                        name: "FK_Me_Button_Me_Row_RowID",
                        column: x => x.RowID,
                        principalTable: "Me_Row",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // One log row per ButtonID, with a time and an email. Every column is required, so a
            // row cannot be logged without an email.
            migrationBuilder.CreateTable(
                name: "Me_Log",
                columns: table => new
                {
                    ID = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ButtonID = table.Column<int>(nullable: false),
                    DateUsed = table.Column<DateTime>(nullable: false),
                    UserEmail = table.Column<string>(maxLength: 50, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Me_Log", x => x.ID);
                    // Log rows go with their button, so deleting any set, row, action or button
                    // along the chain clears the matching log rows.
                    table.ForeignKey(
                        name: "FK_Me_Log_Me_Button_ButtonID",
                        column: x => x.ButtonID,
                        principalTable: "Me_Button",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each foreign key column gets its own non-unique index, so finding or cascading from
            // a parent's children does not scan the whole child table.
            migrationBuilder.CreateIndex(
                name: "IX_Me_Button_ActionToTakeID",
                table: "Me_Button",
                column: "ActionToTakeID");

            migrationBuilder.CreateIndex(
                name: "IX_Me_Button_RowID",
                table: "Me_Button",
                column: "RowID");

            migrationBuilder.CreateIndex(
                name: "IX_Me_Log_ButtonID",
                table: "Me_Log",
                column: "ButtonID");

            migrationBuilder.CreateIndex(
                name: "IX_Me_Row_SetID",
                table: "Me_Row",
                column: "SetID");
        }

        /// <summary>
        /// Down drops in reverse dependency order. Me_Log goes first because it references
        /// Me_Button, and Me_Button goes before the Me_Action and Me_Row tables it references.
        /// Dropping a principal table first would be blocked by the foreign keys pointing at it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "Me_Log");

            migrationBuilder.DropTable(
                name: "Me_Button");

            migrationBuilder.DropTable(
                name: "Me_Action");

            // Me_Row is dropped before Me_Set for the same reason: its SetID foreign key points at
            // Me_Set.
            migrationBuilder.DropTable(
                name: "Me_Row");

            migrationBuilder.DropTable(
                name: "Me_Set");
        }
    }
}
