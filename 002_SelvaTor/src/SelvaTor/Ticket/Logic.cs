/*
 * Loads a ticket from the database and, when looked up by number, also finds its direct URL.
 * Get(string) maps the first matching row, then GetDealerTicketUrl fetches the dealer account
 * registration from the gateway. It takes the first registration's ticket link and strips its
 * trailing template. GetTicketUrl then posts the ticket number to that URL plus the number and
 * returns the Content-Location header. Both network steps build a new IdsConnectionInfo and return
 * "" on invalid settings or any exception, so SelfUrl can be empty even when the database fields
 * are filled.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SelvaTor.Link;
using SelvaTor.Registration;
using SelvaTor.Authentication;

namespace SelvaTor.Ticket
{
  public class Logic
  {
    private readonly FentaVex.Stores.ReadStore<TicketEntity> _ReadStore;
    public Logic() : this(new ReadStore()) { }

    public Logic(FentaVex.Stores.ReadStore<TicketEntity> s)
    {
      _ReadStore = s;
    }

    readonly private TicketMapper _Mapper = new TicketMapper();

    public Ticket Get(int ticketId)
    {
      return _Mapper.Map(_ReadStore.Get(ticketId).FirstOrDefault());
    }
    /// <summary>
    /// A null or empty number returns a default Ticket without touching the database or the
    /// network. The database lookup uses the number as given and the URL step uses it trimmed. The
    /// URL requests run even when no row matched.
    /// </summary>
    public async Task<Ticket> Get(string ticketNumber)
    {
      if (string.IsNullOrEmpty(ticketNumber))
      {
        return new Ticket();
      }

      var theTicket = _Mapper.Map(_ReadStore.Get(ticketNumber).FirstOrDefault());
      theTicket.SelfUrl = await GetTicketUrl(await GetDealerTicketUrl(), ticketNumber.Trim());

      return theTicket;
    }

    private static Uri BaseAddress(
      string scheme
      , string host
    )
    {
      return new UriBuilder
      {
        Host = host
        , Scheme = scheme
      }.Uri;
    }

    /// <summary>
    /// Reads the first Content-Location value from the content headers, trimmed. If the header is
    /// missing or empty, the result is "".
    /// </summary>
    private static string GetTicketLocation(
      HttpResponseMessage r
    )
    {
      string[] contentLocations = r.Content.Headers.TryGetValues("Content-Location", out var values) ? values.ToArray() : new string[0];
      return
        contentLocations.Any()
        && !string.IsNullOrEmpty(contentLocations[0])
          ? contentLocations[0].Trim()
          : string.Empty
      ;
    }

    /// <summary>
    /// See Capabilities to determine a relative URL using the dealer (account) number
    /// </summary>
    private async Task<string> GetDealerTicketUrl()
    {
      try
      {
        IdsConnectionInfo ci = new IdsConnectionInfo();
        if (!ci.IsValid())
        {
          return string.Empty;
        }

        using (HttpClient client = new HttpClient())
        {
          string auth = new HttpBasicClient().ConstructHeader(ci.DealerGatewayAuthKey, ci.DealerGatewayAuthSecret);
          client.DefaultRequestHeaders.Add("Authorization", auth);
          client.BaseAddress = BaseAddress("https", ci.DealerGatewayHost);
          // The body is parsed whatever the status. Text that is not JSON throws into the catch,
          // and JSON of another shape leaves nulls that GetTicketRegistration turns into "".
          HttpResponseMessage result = await client.GetAsync(ci.DealerGatewayAccountPath);
          Registration.Registration r = Registrations(await result.Content.ReadAsStringAsync());

          return GetTicketRegistration(r);
        }
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    private static string GetTicketRegistration(Registration.Registration r)
    {
      return
        r != null
        && r.Value != null
        && r.Value.Count > 0
        && r.Value[0] != null
        && r.Value[0]._links != null
        && r.Value[0]._links.ticket != null
        && !string.IsNullOrEmpty(r.Value[0]._links.ticket.href)
          ? RemoveVariableFromUrl(r.Value[0]._links.ticket.href.Trim())
          : string.Empty
      ;
    }

    /// <summary>
    /// Post to {ticketservice}/{ticket=number} getting the location from the "Content-Location" header".
    /// </summary>
    private static async Task<string> GetTicketUrl(
      string ticketService
      , string ticketNumber
    )
    {
      // For example, service ".../servicetickets/" and number "123" give ".../servicetickets/123".
      // That URL is absolute, so the client's base address does not change it. The number is also
      // sent as the plain-text body, and only the reply's Content-Location is used.
      try
      {
        ticketService = EnsureSlash(ticketService);
        IdsConnectionInfo ci = new IdsConnectionInfo();
        if (!ci.IsValid())
        {
          return string.Empty;
        }
        Uri tsUrl;
        if (!Uri.TryCreate($"{ticketService}{ticketNumber}", UriKind.Absolute, out tsUrl))
        {
          return string.Empty;
        }

        using (HttpClient client = new HttpClient())
        {
          string auth = new HttpBasicClient().ConstructHeader(ci.DealerGatewayAuthKey, ci.DealerGatewayAuthSecret);
          client.DefaultRequestHeaders.Add("Authorization", auth);
          client.BaseAddress = BaseAddress("https", ci.DealerGatewayHost);
          HttpResponseMessage result = await client.PostAsync(tsUrl, new StringContent(ticketNumber));
          return GetTicketLocation(result);
        }
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Null becomes "/"; any other value is trimmed and gets one trailing slash.
    /// </summary>
    private static string EnsureSlash(string s)
    {
      if (s == null)
      {
        return "/";
      }
      s = s.Trim();
      return
        s.EndsWith("/")
          ? s
          : $"{s}/"
      ;
    }

    private static Registration.Registration Registrations(
      string jsonObjectString
    )
    {
      return JsonConvert.DeserializeObject<Registration.Registration>(jsonObjectString);
    }

    /// <summary>
    /// Drops the last eight characters, the length of "{ticket}", so ".../tickets/{ticket}" becomes
    /// ".../tickets/". An href shorter than eight characters throws, and the caller's catch turns
    /// that into "".
    /// </summary>
    private static string RemoveVariableFromUrl(
      string u
    )
    {
      return
        !string.IsNullOrEmpty(u)
          ? u.Substring(0, u.Length - "{ticket}".Length)
          : string.Empty
      ;
    }
  }
}
