/*
 * Maps a Me_Log row that ties one button, by ID, to a user email and a date-time.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MenuRCL.Models.Menu
{
  [Table("Me_Log")]
  public class Log
  {
    [Column("ID")]
    [Display(Name = "Log Identifier")]
    public int ID { get; set; }
    /// <summary>
    /// Required never fails on a non-nullable int, so 0 passes validation, and the database foreign
    /// key rejects it unless a button has that ID.
    /// </summary>
    [Column("ButtonID")]
    [Display(Name = "Button"), Required(ErrorMessage = "Button")]
    public int ButtonID { get; set; }
    /// <summary>
    /// DataType.Date affects only display and editing; the stored value keeps its time part.
    /// </summary>
    [Column("DateUsed")]
    [DataType(DataType.Date), Display(Name = "Date")]
    public DateTime DateUsed { get; set; }
    [Column("UserEmail")]
    [Required]
    [StringLength(50, ErrorMessage = "The user email can not be more than 50 characters")]
    public string UserEmail { get; set; } = null!;

    public virtual MenuButton Button { get; set; } = null!;
  }
}
