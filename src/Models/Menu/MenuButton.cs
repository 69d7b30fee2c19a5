/*
 * Maps a Me_Button row: a named button placed at Position within one Row. The button references an
 * ActionToTake by its string ID and holds an image as raw bytes with its MIME type, plus flags for
 * hiding the button or its text. Each button can own many Log rows, which are deleted with it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MenuRCL.Models.Menu
{
  [Table("Me_Button")]
  public class MenuButton
  {
    [Column("ID")]
    [Display(Name = "Button Identifier")]
    public int ID { get; set; }
    [Column("ActionDetail")]
    [Required(ErrorMessage = "An action is required")]
    public string ActionDetail { get; set; } = null!;
    /// <summary>
    /// There is no Required attribute, but the non-nullable string makes the column NOT NULL, so an
    /// unused value must be an empty string.
    /// </summary>
    [Column("ActionPath")]
    [Display(Name = "Action"), MaxLength(100, ErrorMessage = "The action can not be more than 100 characters")]
    public string ActionPath { get; set; } = null!;
    /// <summary>
    /// Must equal the ID of an existing Me_Action row, which is at most 10 characters long.
    /// </summary>
    [Column("ActionToTakeID")]
    [Display(Name = "Action to Take"), Required(ErrorMessage = "An Action to take is required")]
    public string ActionToTakeID { get; set; } = null!;
    [Column("HideText")]
    [Display(Name = "Hide Text ?")]
    public bool HideText { get; set; }
    /// <summary>
    /// The whole image is read into memory each time a button entity is loaded, because the column
    /// is part of the row.
    /// </summary>
    [Column("Image")]
    [Display(Name = "Image")]
    public byte[] Image { get; set; } = null!;
    [Column("IsHidden")]
    [Display(Name = "Is Hidden")]
    public bool IsHidden { get; set; }
    [Column("MimeType")]
    [Required]
    [StringLength(30, ErrorMessage = "The mimetype can not be more than 30 characters")]
    public string MimeType { get; set; } = null!;
    [Column("Name")]
    [Required]
    [Display(Name = "Name"), StringLength(25, ErrorMessage = "The name can not be more than 25 characters")]
    public string Name { get; set; } = null!;
    /// <summary>
    /// Not marked Required, yet still stored NOT NULL, because the string property is non-nullable.
    /// </summary>
    [Column("Parameter")]
    [StringLength(500, ErrorMessage = "The parameters can not be more than 500 characters")]
    public string Parameter { get; set; } = null!;
    [Column("Position")]
    [Display(Name = "Position")]
    public int Position { get; set; }

    /// <summary>
    /// Required has no effect on an int, so a RowID of 0 passes validation and fails only at the
    /// database foreign key.
    /// </summary>
    [Column("RowID")]
    [Display(Name = "Row"), Required(ErrorMessage = "The row is required")]
    public int RowID { get; set; }

    [Column("ToolTip")]
    [Required]
    [StringLength(250, ErrorMessage = "The tooltip can not be more than 250 characters")]
    public string ToolTip { get; set; } = null!;

    /// <summary>
    /// These navigations are filled only when the related data is loaded; otherwise they stay null
    /// despite the null! initializers.
    /// </summary>
    public virtual ActionToTake Action { get; set; } = null!;
    public virtual ICollection<Log> Logs { get; set; } = null!;
    public virtual Row Row { get; set; } = null!;
  }
}
