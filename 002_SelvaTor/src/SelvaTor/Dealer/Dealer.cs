/*
 * Holds the dealer number read, trimmed, from the DealerNumber app setting at construction. A
 * missing setting reads as empty, and IsValid is then false.
 */
using System.Configuration;

namespace SelvaTor.Dealer
{
  public class Dealer
  {
    /// <summary>
    /// Intentionally limited to a "Functional Unit".
    /// </summary>
    public string Number { get; set; }

    public Dealer()
    {
      Number = GetAppSetting("DealerNumber");
    }

    public bool IsValid()
    {
      return
        !string.IsNullOrEmpty(Number)
      ;
    }

    static string GetAppSetting(string key)
    {
      return (ConfigurationManager.AppSettings[key] ?? "").Trim();
    }
  }
}
