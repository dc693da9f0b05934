/*
 * Checks the dealer and gateway settings read by the application, expecting dealer number D100.
 */
using SelvaTor.Ticket;
using Xunit;

namespace SelvaTor.Tests
{
  public class SettingsTests
  {
    [Fact]
    public void DealerFollowsDealerNumber()
    {
      var dealer = new Dealer.Logic().Get();
      Assert.Equal("D100", dealer.Number);
      Assert.True(dealer.IsValid());

      // Validity follows the number: clearing it makes the dealer invalid.
      dealer.Number = "";
      Assert.False(dealer.IsValid());
    }

    [Fact]
    public void AccountPathJoinsDealerNumberWithOneSlash()
    {
      var ci = new IdsConnectionInfo();

      Assert.True(ci.IsValid());
      // The path has no leading slash and exactly one slash before the dealer number.
      Assert.Equal("apis/v1/services/servicetickets/accounts/D100", ci.DealerGatewayAccountPath);
    }
  }
}
