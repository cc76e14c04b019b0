using System;
using System.Text;
using CATIReportingProcessor = com.quavanex.catjsystem.catjsyreporting.CATIReportingProcessor;
using CATColumn = com.quavanex.catjsystem.catjsypersistency.CATColumn;
using CATColumnDate = com.quavanex.catjsystem.catjsypersistency.CATColumnDate;
using CATColumnTime = com.quavanex.catjsystem.catjsypersistency.CATColumnTime;
using EventColumnEnum = com.quavanex.catjsystem.catjsyeventlog.CATEvent.CATColumnEnum;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;
using com.quavanex.catjsystem;
using com.quavanex.catjsystem.catjsyeventlog;
using com.quavanex.catjsystem.catjsyreporting;
using System.Collections;
using System.Runtime.CompilerServices;

namespace com.quavanex.catjsystem.catjsyadmin
{
    /// Event log query processor implementation.
    public class CATEventLogQuery: CATIReportingProcessor
    {
        /// <summary>
        /// Report processor that writes event log rows as tab-separated text served with a
        /// spreadsheet MIME type.
        /// </summary>
        private static System.String SELECT;
        private System.String _separator;
        private System.String _nonavail;
        public java.text.SimpleDateFormat _outDateFormat;
        public java.text.SimpleDateFormat _outTimeFormat;
        public CATEventLogQuery(CATSession iSession, java.util.Hashtable iParameters)
        : base(iSession, iParameters)
        {
            // Tab separator with "-" for missing values; dates print like 5/3/24 and times like
            // 9:07:03, with no zero padding on day, month or hour.
            _separator = "\t";
            _nonavail = "-";
            _outDateFormat = new java.text.SimpleDateFormat("d/M/yy");
            _outTimeFormat = new java.text.SimpleDateFormat("H:mm:ss");
        }

        public override String getReportMIMEType()
        {
            return "application/vnd.ms-excel";
        }

        /// <summary>
        /// Turns one column value into text: null becomes the missing-value marker, and dates,
        /// times and enums use their own formatting.
        /// </summary>
        private System.String fieldToString(CATColumn iColumn, System.Object iVal)
        {
            // null value is manageable
            if (iVal == null) return _nonavail;

            if (iColumn is CATColumnDate)
            {
                CATDate date = (CATDate) iVal;
                return _outDateFormat.format(date);
            }

            if (iColumn is CATColumnTime)
            {
                CATTime time = (CATTime) iVal;
                return _outTimeFormat.format(time);
            }

            // Enum columns store an Integer ordinal that is narrowed to short and mapped to the
            // item label.
            if (iColumn is EventColumnEnum)
            {
                System.Int16 ord = ((java.lang.Integer) iVal).shortValue();
                return ((EventColumnEnum) iColumn).getItem(ord);
            }

            return iVal.ToString();
        }

        /// <summary>
        /// Debug rendering such as {a, null, c}; a null array gives "null".
        /// </summary>
        private static System.String toString(System.Object[] tab)
        {
            if (tab == null) return "null";

            System.Text.StringBuilder toString = new System.Text.StringBuilder("{");
            for (int j = 0; j < tab.Length; j++)
            {
                if (j > 0) toString.Append(", ");
                toString.Append("" + (tab[j] == null ? "null" : tab[j]));
            }
            toString.Append("}");
            return toString.ToString();
        }

        /// <summary>
        /// Same rendering for a Vector, so {1, 2} for two elements.
        /// </summary>
        private static System.String toString(java.util.Vector vect)
        {
            if (vect == null) return "null";

            System.Text.StringBuilder toString = new System.Text.StringBuilder("{");
            for (int i = 0; i < vect.size(); i++)
            {
                if (i > 0) toString.Append(", ");
                toString.Append("" + (vect.elementAt(i) == null ? "null" : vect.elementAt(i)));
            }
            toString.Append("}");
            return toString.ToString();
        }
    }
}
