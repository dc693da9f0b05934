/*
 * Authenticates against a remote endpoint and turns the returned token into a URL the caller can
 * open. The constructor stores the endpoint and the API key and secret in a shared collection of
 * named factors. Callers add the other factors with AddAuthFactor, and must do so before calling
 * Authorize, which reads them all. Authorize posts a JSON body built from the device, dealer,
 * technician and ticket factors, signed with an HMAC-SHA512 of the current Unix second and the
 * dealer number. The reply goes through MassageResponse, and any failure comes back as a 500
 * result instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;

namespace SelvaTor.Authentication
{
  public class CanonAuthClient
  {
    /// <summary>
    /// Keys into _Factors. MakeAuthBody reads the six body keys, the header reads apiKey, apiSecret
    /// and dealerNumber, and MassageResponse reads appPath and appQuery.
    /// </summary>
    public const string FactorSerialNumber = "serialNumber";
    public const string FactorDealerNumber = "dealerNumber";
    public const string FactorTechNamePreferred = "techNamePreferred";
    public const string FactorTechNumber = "techNumber";
    public const string FactorTechEmailAddress = "techEmailAddress";
    public const string FactorApiKey = "apiKey";
    public const string FactorApiSecret = "apiSecret";
    public const string FactorAppPath = "appPath";
    public const string FactorAppQuery = "appQuery";
    public const string FactorTicketUrl = "ticketUrl";

    private readonly Uri _AuthUri;

    private class CanonAuthResponse
    {
      public string snapshot_logo = "";
      public string token = "";
      public CanonDeviceSummary device_summary = new CanonDeviceSummary();

      internal class CanonDeviceSummary 
      {
        public string device_name;
        public string product_name;
        public string install_date;
        public string last_report_date;
        public string last_activity;
        public string status;
      }
    }

    /// <summary>
    /// NameValueCollection keeps every value added under a name, so adding a factor twice makes Get
    /// return both values joined by a comma, for example "1,2".
    /// </summary>
    readonly private NameValueCollection _Factors = new NameValueCollection();

    /// <summary>
    /// Braces are doubled because the text passes through string.Format. Placeholders 0 to 5 take
    /// the serial number, dealer, technician name, technician number, email and ticket URL, in that
    /// order, already JSON-escaped.
    /// </summary>
    private const string JsonBodyFormat = @"{{
  ""device_id"": ""{0}"",
  ""dealership"" : ""{1}"",
  ""technician"": {{
    ""moniker"" : ""{2}"",
    ""agentNumber"" : ""{3}"",
    ""email"" : ""{4}""
  }},
  ""service_ticket"": ""{5}""
}}";

    public CanonAuthClient(
      Uri endpointUri
      , string key
      , string secret
    )
    {
      _AuthUri = endpointUri;

      _Factors.Add(FactorApiKey, key);
      _Factors.Add(FactorApiSecret, secret);
    }

    /// <summary>
    /// Authorize never throws. A missing secret, a reply that does not deserialize, or a network
    /// error all end in the catch branch. A non-success status is returned as it is, with its body
    /// still passed through MassageResponse.
    /// </summary>
    public async Task<Tuple<HttpStatusCode, StringContent>> Authorize()
    {
      try
      {
        StringContent b = MakeAuthBody();
        string h = MakeAuthHeaderHttpBasicCanonHex(
          _Factors.Get(FactorApiKey)
          , _Factors.Get(FactorApiSecret)
          , _Factors.Get(FactorDealerNumber)
        );
        using (HttpClient client = new HttpClient())
        {
          client.BaseAddress = BaseAddress(_AuthUri.Scheme, _AuthUri.Host, _AuthUri.Port);
          client.DefaultRequestHeaders.Add("Authorization", h);
          HttpResponseMessage response = await client.PostAsync(_AuthUri.PathAndQuery, b);

          string content = await response.Content.ReadAsStringAsync();
          StringContent stringContent = new StringContent(MassageResponse(content), Encoding.UTF8, "application/json");
          return new Tuple<HttpStatusCode, StringContent>(response.StatusCode, stringContent);
        }
      }
      catch (Exception e)
      {
        return new Tuple<HttpStatusCode, StringContent>(
          HttpStatusCode.InternalServerError
          , new StringContent($"http transaction error: {e.Message}", Encoding.UTF8, "application/text")
        );
      }
    }

    /// <summary>
    /// A null, empty or whitespace name is ignored. Values are stored as given, including null, and
    /// a repeated name adds another value instead of replacing the first.
    /// </summary>
    public void AddAuthFactor(
      string n
      , string v
    )
    {
      if (!string.IsNullOrWhiteSpace(n))
      {
        _Factors.Add(n, v);
      }
    }

    private static string MakeAuthHeaderHttpBasicCanonHex(
      string apiKey
      , string apiSecret
      , string dealerCode
    )
    {
      return MakeAuthHeaderHttpBasicCanonHex(Encoding.ASCII, apiKey, apiSecret, dealerCode);
    }
    private static Uri BaseAddress(
      string scheme
      , string host
      , int port
    )
    {
      return new UriBuilder
      {
        Host = host
        , Scheme = scheme
        , Port = port
      }.Uri;
    }
    /// <summary>
    /// The HMAC is keyed with the secret and covers "nonce:dealer", where nonce is the current Unix
    /// second. For example, key K, secret S, dealer D and nonce 1000 give "rss_remote_tech
    /// K:1000:D:" followed by 128 lowercase hex digits, which are the 64-byte hash of "1000:D".
    /// Encoding.ASCII turns any non-ASCII character in the secret or dealer code into '?'.
    /// </summary>
    private static string MakeAuthHeaderHttpBasicCanonHex(
      Encoding encoder
      , string apiKey
      , string apiSecret
      , string dealerCode
    )
    {
      using (HMACSHA512 hmAuth = new HMACSHA512(encoder.GetBytes(apiSecret)))
      {
        string nonce = UnixTime().ToString();
        string nonceDealercode = AuthHttpBasicString(nonce, dealerCode);
        byte[] hashOfNonceDealercode = hmAuth.ComputeHash(encoder.GetBytes(nonceDealercode));

        return
          "rss_remote_tech "
          + AuthHttpBasicString(apiKey, nonce, dealerCode, ByteToHexString(hashOfNonceDealercode))
        ;
      }
    }
    private static string AuthHttpBasicString(
      params string[] xs
    )
    {
      return AuthHttpBasicString(new List<string>(xs));
    }
    /// <summary>
    /// Null items become empty strings, each item is trimmed, and the items are joined with ":", so
    /// (" a ", "b ", null) gives "a:b:". Aggregate has no seed, so an empty sequence throws.
    /// </summary>
    private static string AuthHttpBasicString(
      IEnumerable<string> xs
    )
    {
      return xs.Select(x => x ?? "").Aggregate((x, y) => x.Trim() + ":" + y.Trim());
    }
    private static string ByteToHexString(
      byte[] xs
    )
    {
      return ByteToHexString(new List<byte>(xs));
    }
    /// <summary>
    /// Each byte becomes two lowercase hex digits, so {0x0A, 0xFF} gives "0aff". An empty array
    /// would throw in Aggregate.
    /// </summary>
    private static string ByteToHexString(
      IEnumerable<byte> xs
    )
    {
      return xs.Select(x => String.Format("{0:x2}", x)).Aggregate((y, z) => y + z);
    }
    private static long UnixTime()
    {
      return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// A factor that was never added reads as null, and JavaScriptStringEncode turns null into an
    /// empty string, so that field is sent as "".
    /// </summary>
    private StringContent MakeAuthBody()
    {
      return new StringContent(
        string.Format(
          JsonBodyFormat
          , HttpUtility.JavaScriptStringEncode(_Factors.Get(FactorSerialNumber))
          , HttpUtility.JavaScriptStringEncode(_Factors.Get(FactorDealerNumber))
          , HttpUtility.JavaScriptStringEncode(_Factors.Get(FactorTechNamePreferred))
          , HttpUtility.JavaScriptStringEncode(_Factors.Get(FactorTechNumber))
          , HttpUtility.JavaScriptStringEncode(_Factors.Get(FactorTechEmailAddress))
          , HttpUtility.JavaScriptStringEncode(_Factors.Get(FactorTicketUrl))
        )
        , Encoding.UTF8
        , "application/json"
      );
    }

    private string MassageResponse(
      string jsonObjectString
    )
    {
      CanonAuthResponse response = JsonConvert.DeserializeObject<CanonAuthResponse>(jsonObjectString);

      return
        string.IsNullOrEmpty(response.token)
          ? jsonObjectString
          : JsonConvert.SerializeObject(
            new CanonAuthResponse
            {
              device_summary = response.device_summary
              , snapshot_logo = response.snapshot_logo
              , token = new UriBuilder
              {
                Scheme = _AuthUri.Scheme
                , Host = _AuthUri.Host
                , Port = _AuthUri.Port
                , Path = _Factors.Get(FactorAppPath)
                , Query = _Factors.Get(FactorAppQuery)
              }.Uri + response.token
            }
            , Formatting.Indented
          )
      ;
    }
  }
}
