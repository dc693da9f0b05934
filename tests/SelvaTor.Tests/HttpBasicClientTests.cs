/*
 * Checks that HttpBasicClient builds and reads Basic authorization headers.
 */
using System;
using SelvaTor.Authentication;
using Xunit;

namespace SelvaTor.Tests
{
  public class HttpBasicClientTests
  {
    readonly private HttpBasicClient _Client = new HttpBasicClient();

    [Fact]
    public void HeaderGivesBackUserAndPasswordTrimmed()
    {
      // Both parts are trimmed, and a colon is allowed in the password.
      var header = _Client.ConstructHeader(" user ", " pa:ss ");

      Assert.StartsWith("Basic ", header);
      Assert.Equal(Tuple.Create("user", "pa:ss"), _Client.DeconstructHeader(header));
    }

    [Fact]
    public void BadUserOrHeaderThrows()
    {
      // A colon in the user is refused because the header splits user from password at the first
      // colon.
      Assert.Throws<ArgumentException>(() => _Client.ConstructHeader("us:er", "pass"));
      Assert.Throws<ArgumentException>(() => _Client.DeconstructHeader("Bearer dXNlcjpwYXNz"));
      // A header with no space after "Basic" is refused.
      Assert.Throws<ArgumentException>(() => _Client.DeconstructHeader("BasicdXNlcjpwYXNz"));
    }
  }
}
