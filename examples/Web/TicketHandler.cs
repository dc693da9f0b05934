/*
 * Answers a request carrying a ticket number in the query string with plain text. It copies
 * database settings into the session, loads the ticket, its equipment, technician and dealer, and
 * writes one line for each. Only when all four pass IsValid does it build a CanonAuthClient from
 * the RemoteTech settings, add eight factors taken from those records and settings, await
 * Authorize, and write both parts of the result.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.SessionState;
using SelvaTor.Authentication;

namespace SelvaTor.Example
{
  /// <summary>
  /// ticket.axd?ticket=NUMBER: the service ticket, its equipment, technician and dealer, then a remote-tech session.
  /// </summary>
  public class TicketHandler : HttpTaskAsyncHandler, IRequiresSessionState
  {
    public override async Task ProcessRequestAsync(HttpContext context)
    {
      var settings = ConfigurationManager.AppSettings;
      // Done first, so these session values exist before any Logic object below is created or
      // called.
      foreach (var key in new[] { "dbServer", "dbDatabase", "dbUserID", "dbPassword" })
      {
        context.Session[key] = settings[key];
      }
      string number = context.Request.QueryString["ticket"];
      var tickets = new Ticket.Logic();
      var equipments = new Equipment.Logic();
      var technicians = new Technician.Logic();

      // Only the ticket lookup is awaited; the equipment, technician and dealer lookups run
      // synchronously, in this order.
      var ticket = await tickets.Get(number);
      var equipment = equipments.GetForTicketNumber(number);
      var technician = technicians.GetForTicketNumber(number);
      var dealer = new Dealer.Logic().Get();

      var output = context.Response.Output;
      context.Response.ContentType = "text/plain";
      output.WriteLine($"Ticket: {ticket.Number} {ticket.Description} {ticket.SelfUrl}");
      output.WriteLine($"Equipment: {equipment.Number} {equipment.Make} {equipment.Model} {equipment.SerialNumber}");
      output.WriteLine($"Technician: {technician.Number} {technician.NamePreferred} {technician.EmailAddress}");
      output.WriteLine($"Dealer: {dealer.Number}");

      // Collects the names of the records whose IsValid is false, kept in this order; for example,
      // an invalid equipment and dealer print "Not valid: equipment, dealer".
      var invalid = new[]
      {
        Tuple.Create("ticket", ticket.IsValid())
        , Tuple.Create("equipment", equipment.IsValid())
        , Tuple.Create("technician", technician.IsValid())
        , Tuple.Create("dealer", dealer.IsValid())
      }.Where(t => !t.Item2).Select(t => t.Item1).ToList();
      if (invalid.Any())
      {
        output.WriteLine($"Not valid: {string.Join(", ", invalid)}");
        // Returns before Authorize, so no remote-tech session is requested, but the four lines
        // above have already been written.
        return;
      }

      // new Uri throws if the RemoteTechEndpoint setting is missing.
      var client = new CanonAuthClient(new Uri(settings["RemoteTechEndpoint"]), settings["RemoteTechApiKey"], settings["RemoteTechApiSecret"]);
      client.AddAuthFactor(CanonAuthClient.FactorSerialNumber, equipment.SerialNumber);
      client.AddAuthFactor(CanonAuthClient.FactorDealerNumber, dealer.Number);
      client.AddAuthFactor(CanonAuthClient.FactorTechNamePreferred, technician.NamePreferred);
      client.AddAuthFactor(CanonAuthClient.FactorTechNumber, technician.Number);
      client.AddAuthFactor(CanonAuthClient.FactorTechEmailAddress, technician.EmailAddress);
      client.AddAuthFactor(CanonAuthClient.FactorTicketUrl, ticket.SelfUrl);
      client.AddAuthFactor(CanonAuthClient.FactorAppPath, settings["RemoteTechAppPath"]);
      client.AddAuthFactor(CanonAuthClient.FactorAppQuery, settings["RemoteTechAppQuery"]);
      var session = await client.Authorize();
      // Item1 is written twice, as its integer value and as its name.
      output.WriteLine($"Remote-tech session: {(int)session.Item1} {session.Item1}");
      output.WriteLine(await session.Item2.ReadAsStringAsync());
    }
  }
}
