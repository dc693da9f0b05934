using System;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SelvaTor.Authentication;
using Xunit;

namespace SelvaTor.Tests
{
  public class CanonAuthClientTests
  {
    private static CanonAuthClient Client(string endpoint, string secret)
    {
      var client = new CanonAuthClient(new Uri(endpoint), "remote-key", secret);
      client.AddAuthFactor(CanonAuthClient.FactorSerialNumber, "SN-AAA");
      client.AddAuthFactor(CanonAuthClient.FactorDealerNumber, "D100");
      client.AddAuthFactor(CanonAuthClient.FactorTechNamePreferred, "Pat \"PD\" Doe");
      client.AddAuthFactor(CanonAuthClient.FactorAppPath, "remote/app");
      client.AddAuthFactor(CanonAuthClient.FactorAppQuery, "session=");
      return client;
    }

    [Fact]
    public async Task AuthorizeRewritesTheTokenIntoTheAppUrl()
    {
      var answer = await Client("https://localhost:8443/remote-tech/authorize", "remote-secret").Authorize();
      var content = JObject.Parse(await answer.Item2.ReadAsStringAsync());

      Assert.Equal(HttpStatusCode.OK, answer.Item1);
      Assert.StartsWith("https://localhost:8443/remote/app?session=", (string)content["token"]);
      Assert.True(((string)content["token"]).Length > "https://localhost:8443/remote/app?session=".Length);
      Assert.Equal("SN-AAA", (string)content["device_summary"]["device_name"]);
    }

    [Fact]
    public async Task AuthorizeHandsOnARefusalAndReportsAFailure()
    {
      var refused = await Client("https://localhost:8443/remote-tech/authorize", "wrong-secret").Authorize();
      Assert.Equal(HttpStatusCode.Unauthorized, refused.Item1);
      Assert.Equal(@"{""message"":""not authorized: unknown key or bad signature""}", await refused.Item2.ReadAsStringAsync());

      // The stubs listen only for HTTPS on 443 and 8443, so this plain-http request fails and the
      // client answers 500 instead of throwing.
      var failed = await Client("http://localhost/remote-tech/authorize", "remote-secret").Authorize();
      Assert.Equal(HttpStatusCode.InternalServerError, failed.Item1);
      Assert.StartsWith("http transaction error: ", await failed.Item2.ReadAsStringAsync());
    }
  }
}
