// Stands in for the host's day value (com.quavanex.catjsystem.CATDate): a java.util.Date at
// local midnight, shown as d/M/yy (the query panel's input pattern).
namespace com.quavanex.catjsystem
{
    public class CATDate : java.util.Date
    {
        public CATDate(long iMillis) : base(iMillis) { }
        public override string ToString() { return catjsypersistency.CATColumn.local(this).ToString("d/M/yy", System.Globalization.CultureInfo.InvariantCulture); }
    }
}
