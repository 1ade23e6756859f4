// Stand-in for the password reset server and the e-mail resolver service: the SOAP reset service
// at /CaltafenPassword/Service/Reset.svc and the resolver at /api/url-resolve/reset-password-urls/,
// both answering from data.json. Settings: DataFile (default data.json beside the program) and
// Outbox (default outbox.txt in the working folder), e.g. --DataFile my.json --Outbox /tmp/sms.txt.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using ResetServer;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

var dataFile = app.Configuration["DataFile"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var outbox = Path.GetFullPath(app.Configuration["Outbox"] ?? "outbox.txt");
var data = ServerData.Load(dataFile);
var service = new ResetService(data, outbox);
Console.WriteLine($"Reset server stand-in: {data.Users.Count} users and {data.Domains.Count} domains from {dataFile}, text messages to {outbox}");

app.MapPost("/CaltafenPassword/Service/Reset.svc", (HttpContext http) => Soap.HandleAsync(http, service));

app.MapGet("/api/url-resolve/reset-password-urls/", (HttpContext http) =>
{
    string email = http.Request.Query["email"];
    var at = email?.LastIndexOf('@') ?? -1;
    if (at < 1 || at == email.Length - 1)
    {
        return Results.BadRequest("An e-mail address is required.");
    }

    var domain = email.Substring(at + 1);
    var entry = data.Domains.FirstOrDefault(d => string.Equals(d.Domain, domain, StringComparison.OrdinalIgnoreCase));
    var type = entry?.Type ?? ServerType.None;
    var url = (entry?.Url ?? string.Empty).Replace("{self}", $"{http.Request.Scheme}://{http.Request.Host}/");
    return Results.Json(new { Type = (int)type, Url = url }, new JsonSerializerOptions());
});

app.Run();
