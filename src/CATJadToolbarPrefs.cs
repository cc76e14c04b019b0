/*
 * Lets the user choose a toolbar display policy and a small or large icon size, and stores both in
 * settings. onInit fills the four-entry policy combo, restores the stored policy, caches the
 * option panel's setting and restores the radio pair. The change handlers then write back. The
 * icon-size frame is hidden while policy index 1 is selected, and icon-size changes are saved to
 * the repository named by _repoName.
 */
using java.lang;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsysetting;
namespace com.quavanex.catjsystem.catjsyadmin
{
	public class CATJadToolbarPrefs
	{
		public CATComboBox	_PolicyCB;
		public CATOptionPanel	_Option;

		public virtual void onInit(CATDialog iDialog, CATNotification iNotification, object iData)
		{
			 try
			 {
				 // Indices 0 through 3 get their labels from the session's localized policy names,
				 // so a combo index is the same number as the stored policy value.
				 int j = 0;
				 while( j < 4)
				 {
					 _PolicyCB.addItem(CATJDialogPrefs.getToolbarPolicyNls(j,iDialog.getSession()));
					 j++;
				 }
				 _PolicyCB.setSelection(CATJDialogPrefs.getToolbarDisplayPolicy(_Option.getSetting()));
				 _setting=_Option.getSetting();
				 if (_setting != null)
				 {	_small.setGroup(_radioButtonGrp);
					_large.setGroup(_radioButtonGrp);
					// A missing "Small" entry defaults to true, so a fresh setting starts with the
					// small button selected.
					if(_setting.getBoolean(_repoName, "Small", true))
						_radioButtonGrp.setSelection(_small);
					else
						_radioButtonGrp.setSelection(_large);
					setIconSizeEnablement(CATJDialogPrefs.getToolbarDisplayPolicy(_Option.getSetting()));
				}
			}
			catch(CATSettingException ex) {ex.printStackTrace();}
		}

		public com.quavanex.catjdialog.CATWebPartFrame _webPartFrame;
		public com.quavanex.catjdialog.CATRadioButton _small;
		public com.quavanex.catjdialog.CATRadioButton _large;
		public virtual void onPolicyChanged(CATDialog iDialog, CATNotification iNotification, object iData)
		{
			// The combo index is written as the policy value, using the same numbering onInit used
			// to select it.
			CATJDialogPrefs.setToolbarDisplayPolicy(_Option.getSetting(),_PolicyCB.getSelectionIndex());
			setIconSizeEnablement(_PolicyCB.getSelectionIndex());
		}

		public virtual void onSmallRBStateChanged(CATDialog iDialog, CATNotification iNotification, object iData)
		{
			writeRepo() ;
		}
		public virtual void onLargeRBStateChanged(CATDialog iDialog, CATNotification iNotification, object iData)
		{
			writeRepo() ;
		}
		
		/// <summary>
		/// Writes both button states and then saves the repository; nothing is written while
		/// _setting is null, that is, before onInit has cached a setting.
		/// </summary>
		private void writeRepo()
		{
			try
			{
				if (_setting != null)
				{	_setting.setBoolean(_repoName, "Small", _small.getState());
					_setting.setBoolean(_repoName, "Large", _large.getState());
					_setting.saveRepo(_repoName);
				}
			}
			catch(CATSettingException ex) {ex.printStackTrace();}
		}
		
		
		/// <summary>
		/// Visibility follows the combo's current selection: index 1 hides the icon-size frame, and
		/// any other index shows it.
		/// </summary>
		private void setIconSizeEnablement(int displayPolicy)
		{	
			if (_PolicyCB.getSelectionIndex() == 1)
				_webPartFrame.setVisibility(false);
			else
				_webPartFrame.setVisibility(true);
		}

		private com.quavanex.catjdialog.CATRadioButtonGroup _radioButtonGrp = new com.quavanex.catjdialog.CATRadioButtonGroup();
		private static string _repoName = "CATJadToolbarPrefs";
		private com.quavanex.catjsystem.catjsysetting.CATSetting _setting;
	}
}
