/*
 * Settings model for the UI: the last WitsVersion used and a list of servers, each with a user
 * name, a password and a direct-login flag.
 */
using System.Collections.Generic;
using RTDataContract.Contract;

namespace RTDataManager.UI
{
    public class RTDataUIConfig
    {
        public WitsVersion LastVersion { get; set; }

        public List<ServerInfo> Servers { get; set; }
    }

    public class ServerInfo
    {
        public string Server { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public bool DirectLogin { get; set; }
    }
}
