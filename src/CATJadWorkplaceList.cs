/*
 * Serves a flat string array as a table whose rows are addressed by string keys. setColumnValues
 * copies the values and the column count, and row r, column c lives at index c + r × column count.
 * Keys are prefKey plus the row number, and getCell turns a key back into a row index.
 */
using System;
using java.lang;
using com.quavanex.catjdialog;
namespace com.quavanex.catjsystem.catjsyadmin
{

	public class CATJadWorkplaceList : CATKeyTableModel
	{
		public static string prefKey = "K";
		
		/// <summary>
		/// Keys are prefKey plus the row number, e.g. prefKey "K" and iOffset 3 give "K3", "K4", ....
		/// </summary>
		public override void getKeys(int iOffset, string[] keys)
   	    {
        	if ( keys == null ) return;

        	// The caller's array length decides how many keys are written, and the array is filled
        	// in place.
        	int count = keys.Length;
        
        	for( int i=0;i<count;i++)
				keys[i]=prefKey+ (i+iOffset);
    	}
  
    	public override string getColumnTitle(int iColumn)
    	{
        
        	if ( TitleList == null ) return null;

        	int nbTitles = TitleList.Length;
			
			if ( iColumn < nbTitles)
	        		return TitleList[iColumn];
   
        	return null;
    	}
  
      
  
    	public override int getColumnCount() 
		{
			return NbCols;
		}
    
    	public override int getKeyCount() 
		{ 
        	
        	if ( ObjList == null ) return 0;
        
        	return ObjList.Length / NbCols; 
      }

    	public override string getCell(string key, int iColumn)
    	{
        	if ( ObjList == null || NbCols == 0 || key == null ) return null;
        
			// Only the first character is dropped, so a key must be a one-character prefix
			// followed by the row. For example, "K3" with 2 columns and column 1 reads ObjList[1 +
			// 3*2], which is ObjList[7].
			key = key.Substring(1);
			
			int row= Integer.parseInt(key);
	        
			return ObjList[iColumn + row*NbCols];

    	}
	
		private String [] ObjList= null;
		private int NbCols = 0;
		
		public virtual void setColumnTitles(string[] iTitles) {TitleList = iTitles;}
		private String [] TitleList = null;

		public virtual int getRowCount() {
			if(ObjList==null) return 0;
			return ObjList.Length / NbCols;
		}
	
		/// <summary>
		/// A null array keeps the previous values but still replaces the column count.
		/// </summary>
		public virtual void setColumnValues(string[] iValues, int iColumnCount) {
			NbCols = iColumnCount;
			if(iValues!=null){
				int nb = iValues.Length;
				ObjList = new string[nb];
				for(int i=0;i<nb; i++)
					ObjList[i] = iValues[i] ;
			}
		}
	}
}
