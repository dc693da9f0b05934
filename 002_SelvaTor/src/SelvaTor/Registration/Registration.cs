/*
 * Shape of the account registration JSON that Ticket.Logic deserializes. Ticket.Logic reads only
 * the first Value entry's _links.ticket.href.
 */
using SelvaTor.Link;
using System.Collections.Generic;

namespace SelvaTor.Registration
{
  public class Registration
  {
    public string Description;
    public int Key;
    public List<RegistrationValue> Value;

    public class RegistrationValue
    {
      public string AccountKey;
      public bool IsActive;
      public string ProviderAccountKey;
      public string ProviderDescription;
      public string ProviderKey;
      public string ServiceKey;
      public Links _links;
    }
  }
}
