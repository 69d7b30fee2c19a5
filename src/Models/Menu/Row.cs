/*
 * Maps a Me_Row row: a named group of buttons inside one Set, ordered by RowPosition. The row's
 * name can be shown as its heading.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MenuRCL.Models.Menu
{
  [Table("Me_Row")]
  public class Row
  {
    [Column("ID")]
    [Display(Name = "Row Identifier")]
    public int ID { get; set; }
    [Column("Name")]
    [Required]
    [StringLength(maximumLength: 100, ErrorMessage = "The name canot be more than 100 characters"), MinLength(1, ErrorMessage = "A name must be provided")]
    public string Name { get; set; } = null!;
    [Column("Obsolete")]
    [Display(Name = "Obsolete")]
    public bool Obsolete { get; set; }
    [Column("RowPosition")]
    [Display(Name = "Position")]
    public int RowPosition { get; set; }
    /// <summary>
    /// As with other int foreign keys, Required cannot catch 0; only the Me_Set foreign key does.
    /// </summary>
    [Column("SetID")]
    [Display(Name = "Set"), Required(ErrorMessage = "The set is required")]
    public int SetID { get; set; }
    [Column("UseNameAsHeading")]
    [Display(Name = "Use as Heading ?")]
    public bool UseNameAsHeading { get; set; }
    /// <summary>
    /// Deleting this row through the database cascades to these buttons and their logs.
    /// </summary>
    public virtual ICollection<MenuButton> Buttons { get; set; } = null!;
    public virtual Set Set { get; set; } = null!;
  }
}
