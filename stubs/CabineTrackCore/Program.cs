// Replacement for the CabineTRACK Core server: a small JSON web server that loads orders and items from coredata.json
// beside it, keeps them in memory (a restart reloads the file) and answers the calls of the CoreClientControl stand-in.
using System.Text.Json;
using RenleTro.ElnoNo.Core;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var log = app.Logger;
var gate = new object();
var observations = new List<Observation>();

#region Data

var data = JsonSerializer.Deserialize<CoreData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "coredata.json")));
foreach (var a in data.Assets)
{
    // An item takes its plant, priority order, load, stop and ship date from its order.
    var o = data.Orders.First(x => x.OrderNbr == a.OrderNbr);
    a.PlantNbr = o.PlantNbr;
    a.PriorityOrderNbr = o.PriorityOrderNbr;
    a.LoadNbr = o.LoadNbr;
    a.StopInfo = o.StopInfo;
    a.ShipDate_Planned = o.ShipDate_Planned;
    a.RFIDEPC ??= "";
    a.LoadStatus ??= "";
}
log.LogInformation("Loaded {Orders} orders and {Assets} items", data.Orders.Count, data.Assets.Count);

CoreResponse Answer(string error) => new CoreResponse { IsError = error != null, ErrMsg = error ?? "" };

#endregion

#region Endpoints

app.MapPost("/api/signin", (SignIn s) =>
{
    string id = s.HardwareId ?? "";
    var reply = new SignIn(id, "DOCK-" + id[..Math.Min(6, id.Length)]);
    log.LogInformation("Station {Station} signed in", reply.StationName);
    return reply;
});

app.MapGet("/api/ping", () => "OK");

app.MapGet("/api/plants/{plant:int}/assets", (int plant) =>
{
    lock (gate) return data.Assets.Where(a => a.PlantNbr == plant).ToList();
});

app.MapGet("/api/orders/{orderNbr}", (string orderNbr) =>
{
    OrderMaster o = data.Orders.FirstOrDefault(x => x.OrderNbr == orderNbr);
    return o == null ? Results.NotFound() : Results.Ok(o);
});

app.MapPost("/api/loadstatus", (LoadStatusUpdate u) =>
{
    lock (gate)
    {
        var item = data.Assets.FirstOrDefault(a => a.RFIDEPC != "" && string.Equals(a.RFIDEPC, u.Epc, StringComparison.OrdinalIgnoreCase));
        if (item == null) return Answer("Unknown Failure");
        item.LoadStatus = u.Status;
        item.LoadDate = u.Date;
        log.LogInformation("Item {Epc} ({Order}) set to {Status}", item.RFIDEPC, item.PriorityOrderNbr, u.Status);
        return Answer(null);
    }
});

app.MapPost("/api/orders/{priorityOrderNbr}/complete", (string priorityOrderNbr) =>
{
    lock (gate)
    {
        var items = data.Assets.Where(a => a.PriorityOrderNbr == priorityOrderNbr).ToList();
        if (items.Count == 0) return Answer("Unknown Failure");
        foreach (var a in items.Where(a => string.IsNullOrEmpty(a.LoadStatus)))
        {
            a.LoadStatus = "MANUAL";
            a.LoadDate = DateTime.Now;
        }
        log.LogInformation("Priority order {Order} marked complete", priorityOrderNbr);
        return Answer(null);
    }
});

app.MapPost("/api/observations", (Observation obs) =>
{
    lock (gate) observations.Add(obs);
    log.LogInformation("Observation {Count}: {Type} {Epc} at {Time:HH:mm:ss} station {Station} source {Source} antenna {Antenna} rssi {Rssi}",
        observations.Count, obs.Type, obs.EPCData, obs.ObservationTime, obs.Station, obs.Source, obs.Antenna, obs.RSSI);
    return Answer(null);
});

#endregion

app.Run();

#region Records

/// <summary>The data file: orders, and their items.</summary>
record CoreData(List<CoreOrder> Orders, List<AssetMaster> Assets);

/// <summary>An order with what its items share: load, stop and planned ship date.</summary>
class CoreOrder : OrderMaster
{
    public string LoadNbr { get; set; }
    public string StopInfo { get; set; }
    public DateTime ShipDate_Planned { get; set; }
}

/// <summary>A sign-in: the station's hardware id, answered with the station's name.</summary>
record SignIn(string HardwareId, string StationName);

/// <summary>A scan status update of the item with the EPC.</summary>
record LoadStatusUpdate(string Epc, string Status, DateTime Date);

#endregion
