// Stand-in for ThemeRCL's GetCSS component, which no registry serves. It holds no themes, so
// once initialised it hands ReturnedCSS an empty stylesheet for any MenuSetName.
using Microsoft.AspNetCore.Components;

namespace ThemeRCL.Components
{
    public class GetCSS : ComponentBase
    {
        [Parameter] public string MenuSetName { get; set; } = "";
        [Parameter] public EventCallback<string> ReturnedCSS { get; set; }

        protected override Task OnInitializedAsync()
        {
            return ReturnedCSS.InvokeAsync("");
        }
    }
}
