/*
 * Records the EF Core model of MenuDbContext, so the next migration can be computed as the
 * difference from this state. Five entities map to Me_Action, Me_Log, Me_Button, Me_Row and
 * Me_Set. Every entity except ActionToTake has an int identity key, while ActionToTake is keyed by
 * a string of up to 10 characters. The required, cascading relationships run Set to Row to
 * MenuButton to Log, with ActionToTake also owning MenuButtons. Entities are named by string, and
 * each name is revisited in later blocks that add relationships and navigations to the same model
 * entry.
 */
using MenuRCL.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace MenuRCL.Migrations
{
    [DbContext(typeof(MenuDbContext))]
    partial class MenuDbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// Declares every entity's properties, keys and tables first, then the foreign keys, then
        /// the inverse collection navigations; each later block for an entity name extends the
        /// earlier one rather than redefining it.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes identity the default value generation for the model, seeded at 1 and stepping
            // by 1.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            modelBuilder.Entity("MenuRCL.Models.Menu.ActionToTake", b =>
                {
                    // This key has no ValueGeneratedOnAdd, so the application must supply the
                    // string ID itself before saving.
                    b.Property<string>("ID")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    // bool maps to SQL bit, and no default value is set here, so an insert writes
                    // whatever the property holds, false if never set.
                    b.Property<bool>("Obsolete")
                        .HasColumnType("bit");

                    b.Property<int>("Sequence")
                        .HasColumnType("int");

                    b.HasKey("ID");

                    b.ToTable("Me_Action");
                });

            modelBuilder.Entity("MenuRCL.Models.Menu.Log", b =>
                {
                    // Together with the identity call below, the database assigns this value on
                    // insert: the first row gets 1, the next 2, and so on.
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("ID"), 1L, 1);

                    b.Property<int>("ButtonID")
                        .HasColumnType("int");

                    // datetime2 keeps the time of day, even though the Log class marks DateUsed as
                    // a date for display.
                    b.Property<DateTime>("DateUsed")
                        .HasColumnType("datetime2");

                    // IsRequired makes the column NOT NULL, and the 50-character width means SQL
                    // Server rejects a longer value on insert.
                    b.Property<string>("UserEmail")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    b.HasKey("ID");

                    // Index on the foreign key, so finding all logs of one button does not scan
                    // the table.
                    b.HasIndex("ButtonID");

                    b.ToTable("Me_Log");
                });

            modelBuilder.Entity("MenuRCL.Models.Menu.MenuButton", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("ID"), 1L, 1);

                    // No length is set for this property, so it becomes nvarchar(max); it must
                    // still be non-null.
                    b.Property<string>("ActionDetail")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ActionPath")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    // nvarchar(10) matches the type of Me_Action.ID, which this column references.
                    b.Property<string>("ActionToTakeID")
                        .IsRequired()
                        .HasColumnType("nvarchar(10)");

                    b.Property<bool>("HideText")
                        .HasColumnType("bit");

                    // The 2,500,000 limit is recorded in the model, but the column type is
                    // varbinary(max), which accepts larger values itself.
                    b.Property<byte[]>("Image")
                        .IsRequired()
                        .HasMaxLength(2500000)
                        .HasColumnType("varbinary(max)");

                    b.Property<bool>("IsHidden")
                        .HasColumnType("bit");

                    b.Property<string>("MimeType")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(25)
                        .HasColumnType("nvarchar(25)");

                    // NOT NULL, so a button without parameters must store an empty string rather
                    // than null.
                    b.Property<string>("Parameter")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("nvarchar(500)");

                    b.Property<int>("Position")
                        .HasColumnType("int");

                    b.Property<int>("RowID")
                        .HasColumnType("int");

                    b.Property<string>("ToolTip")
                        .IsRequired()
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)");

                    // Both foreign keys below get their own index, for lookups by action and by
                    // row.
                    b.HasKey("ID");

                    b.HasIndex("ActionToTakeID");

                    b.HasIndex("RowID");

                    b.ToTable("Me_Button");
                });

            modelBuilder.Entity("MenuRCL.Models.Menu.Row", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("ID"), 1L, 1);

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<bool>("Obsolete")
                        .HasColumnType("bit");

                    b.Property<int>("RowPosition")
                        .HasColumnType("int");

                    // Foreign key to Me_Set, configured in the relationship block further down.
                    b.Property<int>("SetID")
                        .HasColumnType("int");

                    b.Property<bool>("UseNameAsHeading")
                        .HasColumnType("bit");

                    b.HasKey("ID");

                    b.HasIndex("SetID");

                    b.ToTable("Me_Row");
                });

            modelBuilder.Entity("MenuRCL.Models.Menu.Set", b =>
                {
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("ID"), 1L, 1);

                    b.Property<int>("Columns")
                        .HasColumnType("int");

                    b.Property<string>("Heading")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<bool>("Obsolete")
                        .HasColumnType("bit");

                    b.Property<string>("Orientation")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)");

                    b.Property<int>("Sequence")
                        .HasColumnType("int");

                    // ThemeSetID has no relationship or index in this model, so the database does
                    // not check that it matches any existing row.
                    b.Property<int>("ThemeSetID")
                        .HasColumnType("int");

                    b.HasKey("ID");

                    b.ToTable("Me_Set");
                });

            modelBuilder.Entity("MenuRCL.Models.Menu.Log", b =>
                {
                    // Deleting a button also deletes its log rows; IsRequired keeps ButtonID
                    // non-nullable.
                    b.HasOne("MenuRCL.Models.Menu.MenuButton", "Button")
                        .WithMany("Logs")
                        .HasForeignKey("ButtonID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Button");
                });

            modelBuilder.Entity("MenuRCL.Models.Menu.MenuButton", b =>
                {
                    // Deleting an action removes every button that uses it, and through the rule
                    // above, their logs as well.
                    b.HasOne("MenuRCL.Models.Menu.ActionToTake", "Action")
                        .WithMany("Buttons")
                        .HasForeignKey("ActionToTakeID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // A button belongs to exactly one row; deleting the row removes its buttons
                    // and their logs.
                    b.HasOne("MenuRCL.Models.Menu.Row", "Row")
                        .WithMany("Buttons")
                        .HasForeignKey("RowID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Action");

                    b.Navigation("Row");
                });

            modelBuilder.Entity("MenuRCL.Models.Menu.Row", b =>
                {
                    // Deleting a set cascades down the chain: for example, a set with 2 rows of 3
                    // buttons removes 2 rows, 6 buttons and every log of those 6 buttons.
                    b.HasOne("MenuRCL.Models.Menu.Set", "Set")
                        .WithMany("Rows")
                        .HasForeignKey("SetID")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Set");
                });

            // These blocks bind the collection sides, such as ActionToTake.Buttons, to the foreign
            // keys already configured above, instead of creating new relationships.
            modelBuilder.Entity("MenuRCL.Models.Menu.ActionToTake", b =>
                {
                    b.Navigation("Buttons");
                });

            modelBuilder.Entity("MenuRCL.Models.Menu.MenuButton", b =>
                {
                    b.Navigation("Logs");
                });

            modelBuilder.Entity("MenuRCL.Models.Menu.Row", b =>
                {
                    b.Navigation("Buttons");
                });

            modelBuilder.Entity("MenuRCL.Models.Menu.Set", b =>
                {
                    b.Navigation("Rows");
                });
        }
    }
}
