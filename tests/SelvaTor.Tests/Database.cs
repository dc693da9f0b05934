using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Xunit;

// HttpContext.Current is set and cleared around each Logic: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelvaTor.Tests
{
  /// <summary>
  /// Makes a Logic as the application does: while HttpContext.Current carries the session's database keys
  /// (the SQL Server stand-in of stubs/run). The context is cleared before the Logic is used.
  /// </summary>
  static class Database
  {
    public static T Open<T>(Func<T> makeLogic)
    {
      var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
      var items = new SessionStateItemCollection();
      items["dbServer"] = "localhost";
      items["dbDatabase"] = "Dealer";
      items["dbUserID"] = "selvator";
      items["dbPassword"] = "Stand-in-1";
      SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(
        "test", items, new HttpStaticObjectsCollection()
        , 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false
      ));
      HttpContext.Current = context;
      try
      {
        return makeLogic();
      }
      finally
      {
        // This is cleared even when makeLogic throws, so a failing test leaves no session for the
        // next one.
        HttpContext.Current = null;
      }
    }
  }
}
