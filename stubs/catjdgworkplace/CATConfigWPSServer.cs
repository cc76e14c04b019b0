// Stands in for the host's portal server (WPS) configuration: server, install bin path and
// administrator; a new configuration holds the defaults.
namespace com.quavanex.catjdialog.catjdgworkplace
{
    public class CATConfigWPSServer
    {
        public string Server = "localhost";
        public string UsrAdmin = "";
        public string PwdAdmin = "";
        private string _binPath = "";

        public virtual string getBinPath() { return _binPath; }
        public virtual void setBinPath(string iPath) { _binPath = iPath; }
    }
}
