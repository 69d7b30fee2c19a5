/*
 * Maps a Me_Action row that buttons reference through its string ID. The key is supplied by the
 * caller rather than generated, and is limited to 10 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MenuRCL.Models.Menu
{
  [Table("Me_Action")]
  public class ActionToTake
  {
    [Key]
    [Column("ID")]
    [Display(Name = "Action Identifier"), MaxLength(10, ErrorMessage = "The Action ID can not be more than 10 characters")]
    [Required(ErrorMessage = "A value for the ID is required")]
    public string ID { get; set; } = null!;
    [Column("Name")]
    [Required]
    [Display(Name = "Name"), MaxLength(100, ErrorMessage = "Name can not be more than 100 characters")]
    public string Name { get; set; } = null!;
    [Column("Obsolete")]
    public bool Obsolete { get; set; }
    [Column("Sequence")]
    public int Sequence { get; set; }
    /// <summary>
    /// Starts as null despite the null! initializer; EF fills it only when the buttons are loaded,
    /// for example through Include.
    /// </summary>
    public virtual ICollection<MenuButton> Buttons { get; set; } = null!;
  }
}
