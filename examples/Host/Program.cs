// Example host for MenuRCL: it does the host's part and no more.
using MenuRCL.Data;
using MudBlazor.Services;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddMudServices();
builder.Services.AddDbContext<MenuDbContext>();

var app = builder.Build();
// InitialiseMenuRCL reads the seed images from the library's web root.
EnvironmentData.RCLWWWRoot = Path.GetFullPath(Path.Combine(app.Environment.ContentRootPath, "../../src/wwwroot"));

app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<Host.App>().AddInteractiveServerRenderMode();
app.Run();
