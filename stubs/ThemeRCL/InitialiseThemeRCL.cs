// Stand-in for ThemeRCL's initialiser component, which no registry serves. It holds no themes,
// so it has nothing to set up and renders nothing.
using Microsoft.AspNetCore.Components;

namespace ThemeRCL.Components
{
    public class InitialiseThemeRCL : ComponentBase
    {
    }
}
