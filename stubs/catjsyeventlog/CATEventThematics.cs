// Stands in for the host's event thematics (catjsyeventlog.CATEventThematics): a named subject
// of events, active as a whole and per severity.
namespace com.quavanex.catjsystem.catjsyeventlog
{
    public class CATEventThematics
    {
        public const short __SEVERITY_ERROR = 0;
        public const short __SEVERITY_WARNING = 1;
        public const short __SEVERITY_INFO = 2;
        public const short __SEVERITY_STATS = 3;

        private string _name;
        private bool _active;
        private bool[] _severities = new bool[4];

        public CATEventThematics(string iName, bool iActive, bool[] iSeverities)
        {
            _name = iName;
            _active = iActive;
            System.Array.Copy(iSeverities, _severities, 4);
        }
        public virtual string getName() { return _name; }
        public virtual bool isActive() { return _active; }
        public virtual void setActive(bool iActive) { _active = iActive; }
        public virtual bool isActive(short iSeverity) { return _severities[iSeverity]; }
        public virtual void setActive(short iSeverity, bool iActive) { _severities[iSeverity] = iActive; }
    }
}
