/*
 * Gives a new Dealer on each call, so the setting is read again every time.
 */
namespace SelvaTor.Dealer
{
  public class Logic
  {
    public Dealer Get()
    {
      return new Dealer();
    }
  }
}
