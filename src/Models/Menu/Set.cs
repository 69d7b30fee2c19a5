/*
 * Maps a Me_Set row, the top level of a menu that owns its rows. It also holds a column count, an
 * orientation stored as text, a display sequence, an obsolete flag and a theme ID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MenuRCL.Models.Menu
{
  [Table("Me_Set")]
  public class Set
  {
    [Column("ID")]
    [Display(Name = "Set Identifier")]
    public int ID { get; set; }
    [Column("Columns")]
    [Display(Name = "Columns")]
    public int Columns { get; set; }
    [Column("Heading")]
    [Required]
    [Display(Name = "Heading"), StringLength(100, ErrorMessage = "The heading can not be more than 100 characters")]
    public string Heading { get; set; } = null!;
    [Column("Name")]
    [Required]
    [StringLength(20, ErrorMessage = "The name can not be more than 20 characters")]
    public string Name { get; set; } = null!;
    [Column("Obsolete")]
    [Display(Name = "Obsolete ?")]
    public bool Obsolete { get; set; }
    /// <summary>
    /// Stored as free text rather than an enum, so any string of 1 to 20 characters passes
    /// validation.
    /// </summary>
    [Column("Orientation")]
    [Required]
    [StringLength(20, ErrorMessage = "The orientation can not be more than 20 characters")]
    public string Orientation { get; set; } = null!;
    [Column("Sequence")]
    [Display(Name = "Sequence")]
    public int Sequence { get; set; }
    /// <summary>
    /// Only a number: no navigation or foreign key is configured for it, and Required never fails
    /// on an int, so 0 is accepted.
    /// </summary>
    [Column("ThemeSetID")]
    [Display(Name = "Theme"), Required(ErrorMessage = "Theme set is required")]
    public int ThemeSetID { get; set; }
    /// <summary>
    /// Deleting the set cascades to these rows, then to their buttons and logs.
    /// </summary>
    public virtual ICollection<Row> Rows { get; set; } = null!;
  }
}
