// Stands in for the dialog framework's display preferences: the toolbar display policy (0..3), the
// table cell truncation policy (0..2) and the table toolbar policy, kept in the setting repository
// "CATJDialogPrefs"; their labels come from the message catalog "CATJDialogPrefs"
// (keys ToolbarPolicy.<n>, CellTruncatePolicy.<n>) with English defaults.
using com.quavanex.catjsystem.catjsysetting;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjdialog
{
    public class CATJDialogPrefs
    {
        public const string REPOSITORY = "CATJDialogPrefs";
        private static readonly string[] _toolbarLabels = { "Icons and text", "Text only", "Icons only", "Hidden" };
        private static readonly string[] _truncateLabels = { "Full text", "Truncated", "Truncated with tooltip" };

        private static string label(CATSession iSession, string iKey, string iDefault)
        {
            string text = iSession == null ? null : iSession.getMessageCatalog().get(REPOSITORY, iKey);
            return text == null ? iDefault : text;
        }

        public static string getToolbarPolicyNls(int iPolicy, CATSession iSession)
        {
            return label(iSession, "ToolbarPolicy." + iPolicy, _toolbarLabels[iPolicy]);
        }

        public static string getCellTruncatePolicyNls(int iPolicy, CATSession iSession)
        {
            return label(iSession, "CellTruncatePolicy." + iPolicy, _truncateLabels[iPolicy]);
        }

        /// The stored policy, 0 when none is stored or there is no setting.
        private static int get(CATSetting iSetting, string iName)
        {
            return iSetting == null ? 0 : iSetting.getInt(REPOSITORY, iName, 0);
        }

        private static void set(CATSetting iSetting, string iName, int iPolicy)
        {
            if (iSetting != null)
                iSetting.setInt(REPOSITORY, iName, iPolicy);
        }

        public static int getToolbarDisplayPolicy(CATSetting iSetting) { return get(iSetting, "ToolbarDisplayPolicy"); }
        public static void setToolbarDisplayPolicy(CATSetting iSetting, int iPolicy) { set(iSetting, "ToolbarDisplayPolicy", iPolicy); }
        public static int getCellTruncatePolicy(CATSetting iSetting) { return get(iSetting, "CellTruncatePolicy"); }
        public static void setCellTruncatePolicy(CATSetting iSetting, int iPolicy) { set(iSetting, "CellTruncatePolicy", iPolicy); }
        public static int getTableToolbarDisplayPolicy(CATSetting iSetting) { return get(iSetting, "TableToolbarDisplayPolicy"); }
        public static void setTableToolbarDisplayPolicy(CATSetting iSetting, int iPolicy) { set(iSetting, "TableToolbarDisplayPolicy", iPolicy); }
    }
}
