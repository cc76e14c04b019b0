// Stands in for the host's event record (catjsyeventlog.CATEvent): the event table definition
// (UID first) and the extension fields each connection adds to it.
using com.quavanex.catjsystem.catjsypersistency;

namespace com.quavanex.catjsystem.catjsyeventlog
{
    public class CATEvent
    {
        private static CATTableDef _def = new CATTableDef("CATEvent", new CATColumn[] {
            new CATColumnInteger("UID"), new CATColumnDate("Date"), new CATColumnTime("Time"),
            new CATColumnEnum("Severity", new string[] { "ERROR", "WARNING", "INFO", "STATS" }),
            new CATColumnString("Thematics", 64), new CATColumnString("User", 64), new CATColumnString("Message", 0) });

        // connection name -> extension field names, filled by the managers that read a configuration
        internal static System.Collections.Generic.Dictionary<string, string[]> _extensions = new System.Collections.Generic.Dictionary<string, string[]>();

        public static CATTableDef getStaticTableDef() { return _def; }

        /// Customer-defined text fields of the connection (none for an unknown connection).
        public static string[] getExtensionFields(string iConnectionName)
        {
            lock (_extensions)
                return iConnectionName != null && _extensions.ContainsKey(iConnectionName) ? _extensions[iConnectionName] : new string[0];
        }

        /// Column whose values are item indexes (java.lang.Integer) shown by item name.
        public class CATColumnEnum : CATColumn
        {
            private string[] _items;
            public CATColumnEnum(string iName, string[] iItems) : base(iName) { _items = iItems; }
            public override string getSQLType() { return "INTEGER"; }
            protected override object convert(object iStored) { return new java.lang.Integer(System.Convert.ToInt32(iStored)); }
            public override object toSQL(object iValue) { return iValue == null ? (object) System.DBNull.Value : System.Convert.ToInt64(iValue.ToString()); }
            public virtual string[] getItems() { return _items; }
            public virtual string getItem(short iIndex) { return iIndex >= 0 && iIndex < _items.Length ? _items[iIndex] : null; }
        }
    }
}
