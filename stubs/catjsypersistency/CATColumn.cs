// Stands in for the host's persistency layer (catjsypersistency): typed table columns and a table
// definition. Each column turns its stored SQL value into its value type and back.
using System;
using System.Data;

namespace com.quavanex.catjsystem.catjsypersistency
{
    /// A named text column of a stored table; values are strings.
    public class CATColumn
    {
        private string _name;
        public CATColumn(string iName) { _name = iName; }
        public virtual string getName() { return _name; }
        /// SQL type of the column.
        public virtual string getSQLType() { return "TEXT"; }
        /// Value of the column in record iRecord at iIndex, null when none.
        public virtual object read(IDataRecord iRecord, int iIndex) { return iRecord.IsDBNull(iIndex) ? null : convert(iRecord.GetValue(iIndex)); }
        protected virtual object convert(object iStored) { return iStored.ToString(); }
        /// The value as stored, for an SQL parameter.
        public virtual object toSQL(object iValue) { return iValue == null ? (object) DBNull.Value : iValue.ToString(); }

        internal static DateTime local(java.util.Date iDate) { return DateTimeOffset.FromUnixTimeMilliseconds(iDate.getTime()).LocalDateTime; }
        internal static long millis(DateTime iLocal) { return new DateTimeOffset(iLocal, TimeZoneInfo.Local.GetUtcOffset(iLocal)).ToUnixTimeMilliseconds(); }
    }
    /// Day column: stored as yyyy-MM-dd, values are com.quavanex.catjsystem.CATDate.
    public class CATColumnDate : CATColumn
    {
        public CATColumnDate(string iName) : base(iName) { }
        protected override object convert(object iStored) { return new CATDate(millis(DateTime.ParseExact(iStored.ToString(), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture))); }
        public override object toSQL(object iValue) { return iValue is java.util.Date ? local((java.util.Date) iValue).ToString("yyyy-MM-dd") : base.toSQL(iValue); }
    }
    /// Time-of-day column: stored as HH:mm:ss, values are com.quavanex.catjsystem.CATTime (on 1 Jan 1970).
    public class CATColumnTime : CATColumn
    {
        public CATColumnTime(string iName) : base(iName) { }
        protected override object convert(object iStored) { return new CATTime(millis(new DateTime(1970, 1, 1).Add(TimeSpan.Parse(iStored.ToString())))); }
        public override object toSQL(object iValue) { return iValue is java.util.Date ? local((java.util.Date) iValue).ToString("HH:mm:ss") : base.toSQL(iValue); }
    }
    /// Integer column: values are java.lang.Integer.
    public class CATColumnInteger : CATColumn
    {
        public CATColumnInteger(string iName) : base(iName) { }
        public override string getSQLType() { return "INTEGER"; }
        protected override object convert(object iStored) { return new java.lang.Integer(Convert.ToInt32(iStored)); }
        public override object toSQL(object iValue) { return iValue == null ? (object) DBNull.Value : Convert.ToInt64(iValue.ToString()); }
    }
    /// Text column; iLength is its maximum length (0: none; SQLite text is not limited).
    public class CATColumnString : CATColumn { public CATColumnString(string iName, int iLength) : base(iName) { } }
    /// A table: its name and its columns in order.
    public class CATTableDef
    {
        private string _name;
        private CATColumn[] _columns;
        public CATTableDef(string iName, CATColumn[] iColumns) { _name = iName; _columns = iColumns; }
        public virtual string getName() { return _name; }
        public virtual CATColumn[] getColumns() { return _columns; }
    }
}
