/*
 * Pins the connection strings and parameters made by the FentaVex ADO factories.
 */
using System;
using System.Data.SqlClient;
using FentaVex.Stores;
using Xunit;

namespace SelvaTor.Tests
{
  public class FentaVexTests
  {
    [Fact]
    public void ConnectionStringIsIntegratedOrCarriesTheToken()
    {
      var factory = new ConnectionFactoryAdo();

      // With an empty server, database and user, the string falls back to integrated security on
      // "." and master, and the password is left out.
      Assert.Equal(
        "Persist Security Info=False;server=.;database=master;Trusted_Connection=yes;Integrated Security=SSPI;"
        , factory.Make("", "", "", "Secret").ConnectionString
      );
      // Server and database come out lower-cased, and user and password come out quoted.
      Assert.Equal(
        "Persist Security Info=False;server=host\\sql;database=dealer;User ID=\"user\";Password=\"Secret\";"
        , factory.Make("HOST\\SQL", "Dealer", "User", "Secret").ConnectionString
      );
      // Reading the password back through SqlConnectionStringBuilder shows that its semicolon and
      // quote survive the quoting.
      Assert.Equal("Pa;ss\"word", new SqlConnectionStringBuilder(factory.Make("HOST\\SQL", "Dealer", "User", "Pa;ss\"word").ConnectionString).Password);
    }

    [Fact]
    public void ParameterNeedsNameAndValueAndIsTrimmed()
    {
      var factory = new ParameterFactoryAdo();

      // An empty name and a null value are each refused; names are trimmed.
      Assert.Throws<ArgumentException>(() => factory.Make("", 1));
      Assert.Throws<ArgumentException>(() => factory.Make("@id", null));
      Assert.Equal("@id", factory.Make(" @id ", 1).ParameterName);
    }
  }
}
