/*
 * Shows the text held by this dialog's document, which is stored hex-encoded. displayResults
 * decodes it into the result field and falls back to a fixed message when decoding gives null.
 * clickDone closes the dialog by unstacking its document manager.
 */
using java.lang;

using com.quavanex.catjsystem.catjsyadmin;

using com.quavanex.catjdialog;

namespace com.quavanex.catjsystem.catjsyadmin
{
	public class CATJadWkpGenResult : CATUserDialog
	{
		
		public CATTextField _resultGen;
		
		
		public CATJadWkpGenResult(CATDialog iParent, string iName)
			: base(iParent, iName, "CATJadWkpGenResult")
		{

		}
		
		public CATJadWkpGenResult()
		{
		}

		public virtual void clickDone(CATDialog iDialog, CATNotification iNotification, object iData)
		{
		   //remove what I am doing
		   CATDocumentManager manager = CATDocumentManager.getDocumentManager(iDialog);
		   manager.unstack();
		}
		
		
		
		public virtual void displayResults(CATDialog iDialog, CATNotification iNotification, object iData)
		{
			string txt = com.quavanex.catjdialog.CATDocumentManager.getDocument(iDialog);
			txt = CATUtilities.decodeFromHexString(txt);

		   
		   if(txt != null)
			   _resultGen.setText(txt);
		   else
				_resultGen.setText("No information!");
		  
		  return;
		
		}
	}
}
