/*
 * Builds SQL Server connections from a host, database and credentials, filling blank values with
 * defaults and choosing Windows or SQL login. The session overload reads the same four values from
 * session state, where any non-string value becomes null, and passes them to the string overload.
 */
using System;
using System.Data;
using System.Web.SessionState;
using System.Data.SqlClient;

namespace FentaVex.Stores
{
    public class ConnectionFactoryAdo
    {
        const string AdoHostAndInstance = ".";
        const string AdoDatabase = "master";

        const string AdoConnect = "Persist Security Info=False;server={0};database={1}";
        const string AdoConnectIntegrated = "Persist Security Info=False;server={0};database={1};Trusted_Connection=yes;Integrated Security=SSPI;";
        const string AdoConnectTokenSecret = "Persist Security Info=False;server={0};database={1};User ID=\"{2}\";Password=\"{3}\";";

        public IDbConnection Make(string hostAndInstance, string databaseName, string token, string secret)
        {
            // An empty token selects integrated security; that template has only two placeholders,
            // so string.Format ignores the token and secret arguments.
            string adoTemplate = string.IsNullOrEmpty(token)
                ? AdoConnectIntegrated
                : AdoConnectTokenSecret;

            string adoDatabase = string.IsNullOrEmpty(databaseName)
                ? AdoDatabase
                : databaseName;

            string adoHost = string.IsNullOrEmpty(hostAndInstance)
                ? AdoHostAndInstance
                : hostAndInstance;

            string adoToken = string.IsNullOrEmpty(token)
                ? ""
                : token;

            // Embedded double quotes are doubled so each value stays inside its quoted field.
            // Example: Make(null, "Sales", null, null) yields server=.;database=sales with
            // Trusted_Connection.
            return new SqlConnection(
                string.Format(
                    adoTemplate
                    , adoHost.ToLower(), adoDatabase.ToLower()
                    , adoToken.ToLower().Replace("\"", "\"\"")
                    , secret?.Replace("\"", "\"\"")
                )
            );
        }

        public IDbConnection Make(HttpSessionState s)
        {
            return Make(s["dbServer"] as String, s["dbDatabase"] as String, s["dbUserID"] as String, s["dbPassword"] as String);
        }
    }
}
