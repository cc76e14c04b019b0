// Stands in for the host's workplace generator for the portal server (WPS). The portal server is an
// outside system: generating keeps the WPS settings in the CATWorkplaceData file and writes what
// would be deployed (the settings and the shown workplaces) to the results.
namespace com.quavanex.catjdialog.catjdgworkplace
{
    using System.Collections.Generic;
    using com.quavanex.catjsystem.catjsyprocess;

    public class CATWorkplaceWPS
    {
        private string _file;
        private CATConfigWPSServer _config = new CATConfigWPSServer();

        public CATWorkplaceWPS(CATSession iSession)
        {
            _file = CATWorkplaceServices.dataFile(iSession);
            Dictionary<string, string> data = CATWorkplaceServices.read(_file, null);
            if (data.ContainsKey("WPSServer")) _config.Server = data["WPSServer"];
            if (data.ContainsKey("WPSBinPath")) _config.setBinPath(data["WPSBinPath"]);
            if (data.ContainsKey("WPSUser")) _config.UsrAdmin = data["WPSUser"];
            if (data.ContainsKey("WPSPassword")) _config.PwdAdmin = data["WPSPassword"];
        }

        public virtual CATConfigWPSServer getWPSConfig() { return _config; }
        public virtual void setWPSConfig(CATConfigWPSServer iConfig) { _config = iConfig; }

        public virtual void generateWPSWorkplaces(CATWorkplaceServices iServices, long iFlags)
        {
            CATWorkplaceServices.write(_file, "WPSServer", _config.Server);
            CATWorkplaceServices.write(_file, "WPSBinPath", _config.getBinPath());
            CATWorkplaceServices.write(_file, "WPSUser", _config.UsrAdmin);
            CATWorkplaceServices.write(_file, "WPSPassword", _config.PwdAdmin);
            CATConfigEAppServer app = iServices.geteAppServerProfile();
            java.lang.StringBuffer res = iServices.getResults();
            res.append("Portal server " + _config.Server + " (bin " + _config.getBinPath() + ", administrator " + _config.UsrAdmin + ")\n");
            res.append("Application server URL http://" + app.Server + (app.Port == 0 ? "" : ":" + app.Port) + app.URLRoot + "\n");
            foreach (CATWorkplaceProfile p in iServices.getWorkplaceProfile())
                if (p.ShowFlg) res.append("Deploy workplace " + p.getName(0) + ": " + p.getLongHelp() + "\n");
        }
    }
}
