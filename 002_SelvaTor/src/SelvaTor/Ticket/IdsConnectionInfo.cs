/*
 * Reads the dealer gateway settings from app configuration once, at construction, trimming each
 * value. Key, secret, host and account path fall back to defaults when absent, but a setting that
 * is present and blank trims to "" and overrides the default. DealerNumber has no default, and
 * IsValid needs all five values non-empty. DealerGatewayAccountPath joins the root path and the
 * dealer number with exactly one slash, so a root of "a/b" or "a/b/" with dealer "42" gives
 * "a/b/42".
 */
using System.Configuration;

namespace SelvaTor.Ticket
{
  public class IdsConnectionInfo
  {
    private string _DealerGatewayAccountPath { get; set; }
    private string _DealerGatewayDealerNumber { get; set; }
    public string DealerGatewayAuthKey { get; private set; }
    public string DealerGatewayAuthSecret { get; private set; }
    public string DealerGatewayHost { get; private set; }

    public IdsConnectionInfo(
    )
    {
      _DealerGatewayAccountPath = GetAppSetting("DealerGatewayAccountPath", "apis/v1/services/servicetickets/accounts/");
      _DealerGatewayDealerNumber = GetAppSetting("DealerNumber");
      DealerGatewayAuthKey = GetAppSetting("DealerGatewayAuthKey", "YOUR_AUTH_KEY");
      DealerGatewayAuthSecret = GetAppSetting("DealerGatewayAuthSecret", "YOUR_AUTH_SECRET");
      DealerGatewayHost = GetAppSetting("DealerGatewayHost", "servicehost.example");
    }

    public bool IsValid(
    )
    {
      return
        !string.IsNullOrEmpty(_DealerGatewayDealerNumber)
        && !string.IsNullOrEmpty(DealerGatewayAuthKey)
        && !string.IsNullOrEmpty(DealerGatewayAuthSecret)
        && !string.IsNullOrEmpty(DealerGatewayHost)
        && !string.IsNullOrEmpty(_DealerGatewayAccountPath)
      ;
    }

    private static string GetAppSetting(string key , string defaultValue = "")
    {
      return (ConfigurationManager.AppSettings[key] ?? defaultValue).Trim();
    }

    /// <summary>
    /// DealerGateway account root path + "/" + DealerNumber
    /// </summary>
    public string DealerGatewayAccountPath =>
      $"{(_DealerGatewayAccountPath.EndsWith("/") ? _DealerGatewayAccountPath : _DealerGatewayAccountPath + "/")}{_DealerGatewayDealerNumber}"
    ;
  }
}
