// Stand-in for the sign-in and data service behind UserAccountManager: it holds user names and each
// user's data string in memory and hands a user's data on request.
using System.Collections.Generic;

namespace StandIn
{
    public static class AccountServer
    {
        static readonly Dictionary<string, string> users = new Dictionary<string, string>();

        public static void SetData(string username, string data) => users[username] = data;

        /// <summary>The user's data string; empty for a user with none.</summary>
        public static string GetData(string username) => username != null && users.TryGetValue(username, out var d) ? d : "";

        internal static void Reset() => users.Clear();
    }
}
