// Stand-in for ThemeRCL's Theme class, which no registry serves. MenuRCL only names it in a
// 'using static'.
namespace ThemeRCL.Classes
{
  public class Theme
  {
  }
}
