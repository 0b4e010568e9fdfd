using ElnoNo.ShippingMgr;
using ElnoNo.ShippingMgr.Data;

var builder = WebApplication.CreateBuilder(args);

// The page's scripts and the component library's styles come from the build's static web assets, whatever the environment.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.Configure<AppOptions>(builder.Configuration.GetSection("AppOptions"));
builder.Services.AddScoped<PlantOrderService>();

var app = builder.Build();

app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();
