/*
 * Builds and parses HTTP Basic authorization values. Building trims user and password, joins them
 * with a colon, UTF-8 encodes and Base64s the result after "Basic ". Parsing splits on spaces,
 * decodes, then splits on the first colon only.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace SelvaTor.Authentication
{
    public class HttpBasicClient
    {

        public string ConstructHeader(string user, string pass) {
            // A colon in the user would make parsing split inside the name; a null user is allowed
            // and becomes empty.
            if (user != null && user.Contains(":")) {
                throw new ArgumentException("user value must not contain the character ':'");
            }
            return AuthHttpBasic(user, pass);
        }

        public Tuple<string, string> DeconstructHeader(string header) {
            Tuple<string, string> parts = SplitStringOn(header, ' ');
            if (!"Basic".Equals(parts.Item1)) {
                throw new ArgumentException("expecting 'Basic' received: '" + parts.Item1 + "'");
            }
            // Count 2 keeps later colons in the password: "bob:a:b" gives ("bob", "a:b").
            return SplitStringOn(Encoding.UTF8.GetString(Convert.FromBase64String(parts.Item2)), ':', 2);
        }

        private static string AuthHttp(Encoding e, string t, string s) {
            return t + " " + Convert.ToBase64String(e.GetBytes(s)); // returns: "t s"
        }

        private static string AuthHttpBasic(params string[] xs) {
            return AuthHttpBasic(Encoding.UTF8, new List<string>(xs));
        }

        private static string AuthHttpBasic(Encoding e, IEnumerable<string> xs) {
            return AuthHttp(e, "Basic", AuthHttpBasicString(xs));
        }

        private static string AuthHttpBasicString(IEnumerable<string> xs) {
            return xs
                .Select(x => x ?? "")
                .Aggregate((x, y) => x.Trim() + ":" + y.Trim());
        }

        private static Tuple<string, string> SplitStringOn(string s, char on, int count = int.MaxValue) {
            String[] xs = (s ?? "").Split(new[] { on }, count);
            // An input with no separator gives one part and is rejected; with the default count,
            // "Basic a b" gives three parts and is also rejected.
            if (2 != xs.Length) {
                throw new ArgumentException("invalid string: '" + String.Join(" ", xs) + "'");
            }
            return new Tuple<string, string>(xs[0], xs[1]);
        }
    }
}
