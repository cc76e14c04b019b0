/*
 * Produces a tab-separated event log report, announced with a spreadsheet MIME type, from the
 * session and parameters given to the constructor. writeReport collects the event table's columns
 * plus the connection's extension fields, picks output columns from format.fields, and turns each
 * select.FIELD.CMP parameter into a parameterized WHERE condition, converting its text with
 * fieldFromString and the column's toSQL. Rows are read through the manager's connection and each
 * value is rendered by fieldToString using the date and time formats. The connection is closed
 * after reading, whether it succeeds or fails.
 */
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

namespace com.quavanex.catjsystem.catjsyadmin
{
    /// Event log query processor implementation.
    public class CATEventLogQuery: CATIReportingProcessor
    {
        /// <summary>
        /// Base query over the event table; writeReport appends the conditions and the ORDER BY.
        /// </summary>
        private static System.String SELECT = "SELECT * FROM " + CATEvent.getStaticTableDef().getName();
        private static System.String[] QUERY_CMP = { "eq", "ge", "le", "gt", "lt" };
        /// <summary>
        /// Parallel arrays: the comparator suffix at index i of QUERY_CMP maps to the SQL operator
        /// at the same index, so a parameter ending in .ge becomes &gt;=.
        /// </summary>
        private static System.String[] SQL_CMP = { "=", ">=", "<=", ">", "<" };
        private System.String _separator;
        /// <summary>
        /// Text written in place of a null value.
        /// </summary>
        private System.String _nonavail;
        public java.text.SimpleDateFormat _outDateFormat;
        public java.text.SimpleDateFormat _outTimeFormat;
        /// <summary>
        /// Defaults: tab separator, "-" for missing values, day/month/two-digit-year dates and
        /// 24-hour times; writeReport may replace the formats.
        /// </summary>
        public CATEventLogQuery(CATSession iSession, java.util.Hashtable iParameters)
        : base(iSession, iParameters)
        {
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
        /// Writes the events matching the select.FIELD.COMPARATOR parameters, ordered by UID: a
        /// title line, then one line per event with the format.fields columns (all when absent),
        /// dates and times with format.date and format.time. Unknown fields are left out.
        /// </summary>
        public override void writeReport(java.io.PrintWriter oOut)
        {
            java.util.Hashtable parameters = getParameters();
            // Formats given in the parameters replace the fields, so they also hold for later
            // reports from this instance.
            if (parameters.get("format.date") != null) _outDateFormat = new java.text.SimpleDateFormat((System.String) parameters.get("format.date"));
            if (parameters.get("format.time") != null) _outTimeFormat = new java.text.SimpleDateFormat((System.String) parameters.get("format.time"));

            CATEventManagerImpl em = CATEventManager.getImpl(getSession().getEnv());
            java.util.Vector columns = new java.util.Vector();
            CATColumn[] tableColumns = CATEvent.getStaticTableDef().getColumns();
            for (int i = 0; i < tableColumns.Length; i++) columns.addElement(tableColumns[i]);
            System.String[] extensionFields = CATEvent.getExtensionFields(em.getConnectionName());
            // Extension fields are appended as string columns after the table's own, so they can
            // be selected and filtered too.
            for (int i = 0; i < extensionFields.Length; i++) columns.addElement(new com.quavanex.catjsystem.catjsypersistency.CATColumnString(extensionFields[i], 0));

            System.String fields = (System.String) parameters.get("format.fields");
            java.util.Vector returned = new java.util.Vector();
            StringBuilder title = new StringBuilder();
            for (int i = 0; i < columns.size(); i++)
            {
                CATColumn column = (CATColumn) columns.elementAt(i);
                // Wrapping both the list and the name in commas matches whole names only: with
                // fields "UID,Text" a column "Tex" is not picked. Columns keep table order, not
                // the order given in format.fields.
                if (fields != null && ("," + fields + ",").IndexOf("," + column.getName() + ",") < 0) continue;
                if (returned.size() > 0) title.Append(_separator);
                title.Append(column.getName());
                returned.addElement(column);
            }

            // Each condition compares a column with a parameter holding the value as stored.
            StringBuilder sql = new StringBuilder(SELECT);
            java.util.Vector values = new java.util.Vector();
            java.util.Enumeration names = parameters.keys();
            while (names.hasMoreElements())
            {
                System.String name = (System.String) names.nextElement();
                int dot = name.LastIndexOf('.');
                // The name must begin with "select." and have its last dot after that prefix; dot
                // < 7 rejects names such as "select.ge". The field is the text between the prefix
                // and the last dot, the comparator the text after it.
                if (!name.StartsWith("select.") || dot < 7) continue;
                int cmp = Array.IndexOf(QUERY_CMP, name.Substring(dot + 1));
                CATColumn column = null;
                for (int i = 0; i < columns.size(); i++)
                    if (((CATColumn) columns.elementAt(i)).getName().Equals(name.Substring(7, dot - 7))) column = (CATColumn) columns.elementAt(i);
                // Unknown fields or comparators drop that condition without notice.
                if (column == null || cmp < 0) continue;
                sql.Append(values.size() == 0 ? " WHERE " : " AND ");
                // The column name is quoted with embedded quotes doubled, and the value goes in as
                // @pN, N being its index in values, which keeps each name aligned with its
                // parameter.
                sql.Append("\"" + column.getName().Replace("\"", "\"\"") + "\" " + SQL_CMP[cmp] + " @p" + values.size());
                values.addElement(column.toSQL(fieldFromString(column, (System.String) parameters.get(name))));
            }
            sql.Append(" ORDER BY UID");

            System.Data.IDbConnection cnx = em.getConnection();
            // Without a connection the report holds only this message, with no title line.
            if (cnx == null)
            {
                oOut.println("EventLog Services has no connection definition.");
                return;
            }
            try
            {
                System.Data.IDbCommand cmd = cnx.CreateCommand();
                cmd.CommandText = sql.ToString();
                // Parameters are added in the same order their @pN names were appended to the SQL.
                for (int i = 0; i < values.size(); i++)
                {
                    System.Data.IDbDataParameter param = cmd.CreateParameter();
                    param.ParameterName = "@p" + i;
                    param.Value = values.elementAt(i);
                    cmd.Parameters.Add(param);
                }
                // The title is written before the query runs, so it appears even if execution
                // fails.
                oOut.println(title.ToString());
                System.Data.IDataReader rs = cmd.ExecuteReader();
                while (rs.Read())
                {
                    StringBuilder line = new StringBuilder();
                    for (int i = 0; i < returned.size(); i++)
                    {
                        CATColumn column = (CATColumn) returned.elementAt(i);
                        if (i > 0) line.Append(_separator);
                        // Each column is located by name in the result row, so the order of
                        // columns in the SELECT does not matter.
                        line.Append(fieldToString(column, column.read(rs, rs.GetOrdinal(column.getName()))));
                    }
                    oOut.println(line.ToString());
                }
                rs.Close();
            }
            finally
            {
                // Runs whether or not reading succeeds.
                cnx.Close();
            }
        }

        /// <summary>
        /// Turns a value of the link into the column's type: dates and times as the query panel
        /// serialized them, enum items by name, integers parsed.
        /// </summary>
        private System.Object fieldFromString(CATColumn iColumn, System.String iVal)
        {
            // Dates and times are parsed with the default date-time format; text it cannot parse
            // makes parse throw out of writeReport.
            if ((iColumn is CATColumnDate) || (iColumn is CATColumnTime))
                return java.text.DateFormat.getDateTimeInstance().parse(iVal);

            // An enum value becomes its index among the items; an unknown name gives -1.
            if (iColumn is EventColumnEnum)
                return new java.lang.Integer(Array.IndexOf(((EventColumnEnum) iColumn).getItems(), iVal));

            // Integer.valueOf throws on non-numeric text.
            if (iColumn is com.quavanex.catjsystem.catjsypersistency.CATColumnInteger)
                return java.lang.Integer.valueOf(iVal);

            return iVal;
        }

        /// <summary>
        /// Counterpart of fieldFromString for output: dates and times use the output formats, enum
        /// ordinals become item names, and anything else goes through ToString.
        /// </summary>
        private System.String fieldToString(CATColumn iColumn, System.Object iVal)
        {
            // null value is manageable
            if (iVal == null) return _nonavail;

            if (iColumn is CATColumnDate)
            {
                return _outDateFormat.format((CATDate) iVal);
            }

            if (iColumn is CATColumnTime)
            {
                return _outTimeFormat.format((CATTime) iVal);
            }

            if (iColumn is EventColumnEnum)
            {
                // The stored ordinal is narrowed to short before the item lookup.
                System.Int16 ord = ((java.lang.Integer) iVal).shortValue();
                return ((EventColumnEnum) iColumn).getItem(ord);
            }

            return iVal.ToString();
        }

        /// <summary>
        /// Formats an array as {a, b, c}, writing "null" both for a null array and for null
        /// elements.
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
        /// Same formatting as the array overload, applied to a Vector.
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
