// Stands in for the host's time-of-day value (com.quavanex.catjsystem.CATTime): a java.util.Date
// on 1 Jan 1970, shown as H:mm:ss.
namespace com.quavanex.catjsystem
{
    public class CATTime : java.util.Date
    {
        public CATTime(long iMillis) : base(iMillis) { }
        public override string ToString() { return catjsypersistency.CATColumn.local(this).ToString("H:mm:ss", System.Globalization.CultureInfo.InvariantCulture); }
    }
}
