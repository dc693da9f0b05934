// Remote-tech auth stand-in (stubs/, not the remote-tech service): the HTTPS route that CanonAuthClient posts to,
// served on port 8443 only.
// It checks the signed header against its API key and secret and answers a new token for the device.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

static class RemoteTechAuthStandIn
{
  public static void Map(WebApplication app, string key, string secret)
  {
    app.MapPost("/remote-tech/authorize", async (HttpRequest r) =>
    {
      // rss_remote_tech key:nonce:dealer:hex, hex being HMAC-SHA512 over "nonce:dealer" keyed with the secret
      var header = r.Headers.Authorization.ToString();
      var parts = header.StartsWith("rss_remote_tech ") ? header.Substring(16).Split(':') : [];
      if (parts.Length != 4
        || parts[0] != key
        || parts[3] != Convert.ToHexStringLower(HMACSHA512.HashData(Encoding.ASCII.GetBytes(secret), Encoding.ASCII.GetBytes($"{parts[1]}:{parts[2]}"))))
        return Results.Json(new { message = "not authorized: unknown key or bad signature" }, statusCode: 401);

      var device = (string?)(await JsonNode.ParseAsync(r.Body))?["device_id"];
      return Results.Json(new
      {
        token = Guid.NewGuid().ToString("N")
        , snapshot_logo = $"https://{r.Host}/remote-tech/logos/{device}.png"
        , device_summary = new { device_name = device }
      });
    }).RequireHost("*:8443");
  }
}
