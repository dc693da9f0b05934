// Dealer gateway stand-in (stubs/, not the dealer gateway): the two HTTPS routes that Ticket.Logic calls,
// behind HTTP Basic auth with the key and secret of its settings. It knows the tickets of the SQL Server stand-in.
using System.Text;

static class DealerGatewayStandIn
{
  const string Accounts = "/apis/v1/services/servicetickets/accounts";

  public static void Map(WebApplication app, string key, string secret, Func<string, bool> hasTicket)
  {
    var basic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{key}:{secret}"));

    // The dealer's registration: its ticket link ends in the literal {ticket}.
    app.MapGet(Accounts + "/{dealer}", (HttpRequest r, string dealer) =>
      r.Headers.Authorization != basic
        ? Results.Unauthorized()
        : Results.Json(new
          {
            Description = $"Service tickets of dealer {dealer}"
            , Key = 1
            , Value = new[]
            {
              new
              {
                AccountKey = dealer
                , IsActive = true
                , _links = new
                {
                  self = new { href = $"https://{r.Host}{Accounts}/{dealer}" }
                  , ticket = new { href = $"https://{r.Host}{Accounts}/{dealer}/tickets/{{ticket}}" }
                }
              }
            }
          })
    );

    // A ticket posted by number: 201, with the ticket's own URL as Content-Location; 404 for a ticket it doesn't know.
    app.MapPost(Accounts + "/{dealer}/tickets/{number}", (HttpContext c, string dealer, string number) =>
    {
      if (c.Request.Headers.Authorization != basic)
        return Results.Unauthorized();
      if (!hasTicket(number))
        return Results.NotFound();
      c.Response.Headers.ContentLocation = $"https://{c.Request.Host}{Accounts}/{dealer}/tickets/{number}";
      return Results.Text(number, statusCode: 201);
    });
  }
}
