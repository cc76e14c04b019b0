// Stands in for the host's sort services (catjsyxml.CATSortServices): sorting arrays of strings in place.
using System.Collections;

namespace com.quavanex.catjsystem.catjsyxml
{
    public class CATSortServices
    {
        /// <summary>A comparator of strings (ordinal), ignoring case when iIgnoreCase is set.</summary>
        public static IComparer getStringComparator(bool iIgnoreCase)
        {
            return iIgnoreCase ? System.StringComparer.OrdinalIgnoreCase : System.StringComparer.Ordinal;
        }

        /// <summary>Sorts ioArray in place with iComparator, ascending or descending; stable. Null does nothing.</summary>
        public static void sort(object[] ioArray, IComparer iComparator, bool iAscending)
        {
            if (ioArray == null) return;
            object[] sorted = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(ioArray, o => o,
                System.Collections.Generic.Comparer<object>.Create((a, b) => iAscending ? iComparator.Compare(a, b) : iComparator.Compare(b, a))));
            System.Array.Copy(sorted, ioArray, sorted.Length);
        }
    }
}
