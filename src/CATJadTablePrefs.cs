/*
 * Binds two combo boxes to table preferences kept in the option panel's setting: onInit fills each
 * combo with localized policy labels and selects the stored policy, and each change handler writes
 * the chosen index back to that setting. Item i is added for policy i, so a combo's selection
 * index and the policy value are the same number.
 */
namespace com.quavanex.catjsystem.catjsyadmin
{
    using com.quavanex.catjdialog;

    /// <summary>
    /// Panel for CATJADTablePrefs
    /// </summary>
    public class CATJadTablePrefs
    {
        public CATComboBox _TruncateCB;
        public CATComboBox _ToolbarPolicyCB;
        /// <summary>
        /// Every handler reads the setting through this panel, so it must be assigned before onInit
        /// runs.
        /// </summary>
        public CATOptionPanel _Option;
        public virtual void onInit(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // Combo des actions sur Truncate
            for (int i = 0; i <= 2; i++)
            {
                _TruncateCB.addItem(CATJDialogPrefs.getCellTruncatePolicyNls(i,
                        iDialog.getSession()));
            }
            _TruncateCB.setSelection(CATJDialogPrefs
                    .getCellTruncatePolicy(_Option.getSetting()));

            // Combo des actions sur Toolbar des table
            for (int i = 0; i <= 3; i++)
            {
                _ToolbarPolicyCB.addItem(CATJDialogPrefs
                        .getToolbarPolicyNls(i, iDialog.getSession()));
            }
            _ToolbarPolicyCB.setSelection(CATJDialogPrefs
                    .getTableToolbarDisplayPolicy(_Option.getSetting()));
        }
        public virtual void onTruncatePolicyChanged(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // The selection index is stored as the policy value, e.g. the third item stores 2.
            CATJDialogPrefs.setCellTruncatePolicy(_Option.getSetting(),
                    _TruncateCB.getSelectionIndex());
        }
        public virtual void onToolbarPolicyChanged(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            CATJDialogPrefs.setTableToolbarDisplayPolicy(_Option.getSetting(),
                    _ToolbarPolicyCB.getSelectionIndex());
        }
    }
}
