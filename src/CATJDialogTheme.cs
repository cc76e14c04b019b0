/*
 * Dialog class that passes its parent and name to the base dialog along with a fixed type name.
 */
using System;
namespace com.quavanex.catjsystem.catjsyadmin
{
	public class CATJDialogTheme:com.quavanex.catjdialog.CATUserDialog
	{
		
		public CATJDialogTheme()
		{
		}
		
		public CATJDialogTheme(com.quavanex.catjdialog.CATDialog iParent, System.String iName):base(iParent, iName, "JDialogTheme")
		{
        }
	}
}
