// Stands in for the host's application server profile of the portal configuration: host name,
// port (0 for none) and URL root; a new profile holds the defaults.
namespace com.quavanex.catjdialog.catjdgworkplace
{
    using com.quavanex.catjsystem.catjsyprocess;

    public class CATConfigEAppServer
    {
        public string Server = "localhost";
        public int Port = 0;
        public string URLRoot = "/";

        public CATConfigEAppServer(CATSession iSession, string iCaller)
        {
        }
    }
}
