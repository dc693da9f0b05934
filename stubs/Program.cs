// Starts the stand-ins of stubs/ (not the real services); each file says what it stands in for.
// Arguments: the SQL files to load, then the settings as --Name=value (or from the environment): SqlUser, SqlPassword,
// CertificateFile, CertificateKeyFile (PEM, for HTTPS on 127.0.0.1:443 and :8443), DealerGatewayAuthKey, DealerGatewayAuthSecret,
// RemoteTechApiKey, RemoteTechApiSecret.
using System.Net;
using System.Security.Cryptography.X509Certificates;

var sqlFiles = args.Where(a => a.EndsWith(".sql")).ToArray();
var builder = WebApplication.CreateBuilder(args.Except(sqlFiles).ToArray());
var settings = builder.Configuration;
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var certificate = X509Certificate2.CreateFromPemFile(settings["CertificateFile"]!, settings["CertificateKeyFile"]);
builder.WebHost.ConfigureKestrel(k =>
{
  k.Listen(IPAddress.Loopback, 443, l => l.UseHttps(certificate));
  k.Listen(IPAddress.Loopback, 8443, l => l.UseHttps(certificate));
});

var app = builder.Build();
app.Use(async (context, next) =>
{
  await next();
  Console.WriteLine($"https: {context.Request.Method} {context.Request.Path} {context.Response.StatusCode}");
});
var sql = new SqlServerStandIn(sqlFiles, settings["SqlUser"]!, settings["SqlPassword"]!);
DealerGatewayStandIn.Map(app, settings["DealerGatewayAuthKey"]!, settings["DealerGatewayAuthSecret"]!, sql.HasTicket);
RemoteTechAuthStandIn.Map(app, settings["RemoteTechApiKey"]!, settings["RemoteTechApiSecret"]!);

await await Task.WhenAny(sql.Run(), app.RunAsync());
