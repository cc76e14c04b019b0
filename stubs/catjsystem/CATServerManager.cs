// Stands in for the host's server registry: one server instance per environment object and server name
// ("CATJdgCmdDesc" command descriptions read over the environment's CATInstallPath,
// "CATJsyOdtInit" ODT init services, "CATSecurityManager").
using System.Collections.Generic;
using com.quavanex.catjsystem.catjsyenv;

namespace com.quavanex.catjsystem
{
    public class CATServerManager
    {
        private static readonly Dictionary<CATEnvironment, Dictionary<string, object>> _servers = new Dictionary<CATEnvironment, Dictionary<string, object>>();

        public static object getServer(CATEnvironment iEnv, string iName)
        {
            lock (_servers)
            {
                Dictionary<string, object> servers;
                if (!_servers.TryGetValue(iEnv, out servers))
                    _servers[iEnv] = servers = new Dictionary<string, object>();
                object server;
                if (!servers.TryGetValue(iName, out server))
                    servers[iName] = server = create(iEnv, iName);
                return server;
            }
        }

        private static object create(CATEnvironment iEnv, string iName)
        {
            switch (iName)
            {
                case "CATJdgCmdDesc":
                    com.quavanex.catjdialog.CATCommandDescriptionServer cds = new com.quavanex.catjdialog.CATCommandDescriptionServer();
                    cds.init(iEnv.getValue("CATInstallPath", ""));
                    return cds;
                case "CATJsyOdtInit":
                    return new catjsyodt.CATOdtInitManager(iEnv);
                case "CATSecurityManager":
                    return new com.quavanex.catjdialog.CATSecurityManager();
                default:
                    throw new CATSystemException("CATServerManager", "CATJSystem", "Unknown server " + iName);
            }
        }
    }
}
