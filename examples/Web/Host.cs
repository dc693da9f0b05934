using System;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace SelvaTor.Example
{
  /// <summary>
  /// Stands in for the web server (Debian's xsp4 does not start under Debian's Mono): hosts the ASP.NET runtime
  /// over examples/Web, sends it one request, ticket.axd?ticket=NUMBER, and prints the response.
  /// </summary>
  public class Host : MarshalByRefObject
  {
    public static void Main(string[] args)
    {
      string webRoot = Path.GetDirectoryName(Path.GetDirectoryName(typeof(Host).Assembly.Location));
      var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", webRoot);
      Console.Write(host.Process("ticket.axd", "ticket=" + Uri.EscapeDataString(args.Length > 0 ? args[0] : "")));
    }

    public string Process(string page, string query)
    {
      var output = new StringWriter();
      var request = new Request(page, query, output);
      HttpRuntime.ProcessRequest(request);
      request.Ended.Wait();
      return output.ToString();
    }

    private class Request : SimpleWorkerRequest
    {
      public readonly ManualResetEventSlim Ended = new ManualResetEventSlim();

      public Request(string page, string query, TextWriter output) : base(page, query, output) { }

      public override void EndOfRequest()
      {
        base.EndOfRequest();
        Ended.Set();
      }
    }
  }
}
