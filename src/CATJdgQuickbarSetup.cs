/*
 * Drives a wizard dialog. Next advances a page, or closes the dialog when the wizard reports the
 * position "Finish". Previous goes back a page, and Cancel or finishing closes the dialog by
 * unstacking the wizard's document manager.
 */
using System;
using java.lang;

using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsysetting;
using com.quavanex.catjsystem.catjsyadmin;
namespace com.quavanex.catjsystem.catjsyadmin
{
	public class CATJdgQuickbarSetup : CATUserDialog
	{
		
		public CATWizard _Wizard;
		public CATTable _EnvTable;
		
		public CATJdgQuickbarSetup(CATDialog iParent, string iName)
		{

		}
		
		public CATJdgQuickbarSetup()
		{
		}
		
		public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData)
		{

		}
		
		public virtual void onCancel(CATDialog iDialog, CATNotification iNotification, object iData)
		{   
			CATDocumentManager.getDocumentManager(_Wizard).unstack();
		}
		
		public virtual void onNext(CATDialog iDialog, CATNotification iNotification, object iData)
		{
			movePage(true);
		}
		
		public virtual void onPrevious(CATDialog iDialog, CATNotification iNotification, object iData)
		{
 			movePage(false);
		}

		private void movePage(bool iMoveNext)
		{
			if(iMoveNext)
			{
				// The position is checked before moving, so pressing Next on the final page
				// finishes rather than moving past it.
				if (_Wizard.getPosition().Equals("Finish"))
				{
					finish();
					return;
				}
				else
					_Wizard.moveNext();
			}
			else
				_Wizard.movePrevious();
		}
		/// <summary>
		/// Finishing only closes the dialog; no wizard data is read or saved here.
		/// </summary>
		private void finish()
		{
		   CATDocumentManager.getDocumentManager(_Wizard).unstack();
		}

	}

}
