/*
 * Shows a message catalog as a table of keys against languages. When the document changes, the
 * nested model finds the catalog file from the install path and the document name. It then
 * collects the language folders beside that file and the catalog's sorted keys, and is set as the
 * table's model. Column 0 holds the key, and each further column holds one language, with English
 * first.
 */
using System;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;
namespace com.quavanex.catjsystem.catjsyadmin
{
	public class CATMessageCatalogEditor
	{
		public com.quavanex.catjdialog.CATTable _Table;
		public com.quavanex.catjdialog.CATTextField _Key;
		public com.quavanex.catjdialog.CATTextField _Value;
		public com.quavanex.catjdialog.CATComboBox _Language;
		/// <summary>
		/// A single model serves the editor's lifetime; it is created in the constructor and
		/// reloaded on each document change.
		/// </summary>
		private CATMsgCatalogModel _catalog;
		public virtual void onDocumentChanged(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
		{
			// Loading has to come before setKeyModel, because the row and column counts read
			// arrays that load allocates.
			_catalog.load(com.quavanex.catjdialog.CATDocumentManager.getDocument(_Table));
			_Table.setKeyModel(_catalog);
			autoSelect();
		}
        public virtual void onCellSelect(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
		{
		}
		public virtual void onSet(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
		{
        }
		private void  autoSelect()
		{
		}
        public virtual void onSave(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
		{
		}
		
		public CATMessageCatalogEditor()
		{
			_catalog = new CATMsgCatalogModel(this);
		}
		/// <summary>
		/// _languages, _lock and _modified share one index, and table column c uses index c - 1.
		/// </summary>
		private class CATMsgCatalogModel: com.quavanex.catjdialog.CATKeyTableModel
		{

            public System.String[] _languages;
            public System.Boolean[] _lock;
            public System.Boolean[] _modified;
            public System.String[] _keys;
            public java.util.Hashtable _msg;
            public java.io.File _file;
            /// <summary>
            /// The document name holds two parts split by an asterisk. The first names a folder
            /// under the parent of the install directory, and the second names the catalog file
            /// inside CNext/resources/msgcatalog. Example: A*B resolves to
            /// parent/A/CNext/resources/msgcatalog/B.
            /// </summary>
            public virtual void load(System.String iFileName)
			{
                // CATInstallPath may hold a list joined by the platform path-list separator. A
                // trailing separator is cut, then only the first entry is kept, so a;b; becomes a
                // where the separator is a semicolon.
                System.String directory = CATSession.getCurrentSession().getEnv().getValue("CATInstallPath", "");
                if (directory.EndsWith(java.io.File.pathSeparator, System.StringComparison.Ordinal))
                {
			        directory = directory.Substring(0, directory.Length - 1);
                }
                if (directory.IndexOf(java.io.File.pathSeparator, System.StringComparison.Ordinal) > 0)
                {
                    directory = directory.Substring(0, directory.IndexOf(java.io.File.pathSeparator, System.StringComparison.Ordinal));
                }
                java.io.File parent = new java.io.File(new java.io.File(directory).getParent());

                java.util.StringTokenizer tokens = new java.util.StringTokenizer(iFileName, "*");
                _file = new java.io.File(parent, (System.String)tokens.nextElement());
                _file = new java.io.File(_file, "CNext");
                _file = new java.io.File(_file, "resources");
                _file = new java.io.File(_file, "msgcatalog");
                _file = new java.io.File(_file, (System.String)tokens.nextElement());

				java.util.Vector keys = new java.util.Vector();
				java.util.Vector languages = new java.util.Vector();
				java.io.File parentFile = new java.io.File(_file.getParent());
				// Each subfolder beside the catalog file counts as one language.
				System.String[] dirs = parentFile.list();
                // list() returns null for a missing folder, which then holds no language.
                for (System.Int32 i = 0; dirs != null && i < dirs.Length;i++)
                {
                    java.io.File entry = new java.io.File(parentFile, dirs[i]);
                    if (entry.isDirectory())
                    {
                        languages.addElement(dirs[i]);
                    }
                }

                // The catalog name drops the last seven characters of the file name, so a
                // ten-character name keeps its first three.
                java.util.Properties catalog =
                    outerInstance._Table.getSession().getMessageCatalog().getCatalog(_file.getName().Substring(0, _file.getName().Length - 7));
                java.util.Enumeration catalogKeys = catalog.keys();
                System.String aKey = "";
                while (catalogKeys.hasMoreElements())
                {
                    aKey = ((System.String)catalogKeys.nextElement());
                    keys.addElement(aKey);
                }
                _languages = new System.String[languages.size() + 1];
                // Both flag arrays start all false, so column titles begin without markers.
                _lock = new System.Boolean[languages.size() + 1];
                _modified = new System.Boolean[languages.size() + 1];
                languages.copyInto(_languages);
                // The copied names are shifted one slot right so English can take index 0;
                // Array.Copy handles the overlapping ranges. With folders fr and de, the result is
                // English, fr, de.
                System.Array.Copy(_languages, 0, _languages, 1, _languages.Length - 1);
                _languages[0] = "English";
                _keys = new System.String[keys.size()];
                CATUtilities.sort(keys);
                keys.copyInto(_keys);
			}
			public virtual void  save()
			{
			}
			/// <summary>
			/// One column for the key plus one per language.
			/// </summary>
			public override System.Int32 getColumnCount()
			{
				return _languages.Length + 1;
			}
			public override System.Int32 getKeyCount()
			{
				return _keys.Length;
			}
			/// <summary>
			/// A read-only language gets a suffix and a modified one a leading asterisk. If both
			/// flags are set, read-only wins.
			/// </summary>
			public override System.String getColumnTitle(System.Int32 iCol)
			{
				if (iCol == 0)
					return "Key";
				if (_lock[iCol - 1])
					return _languages[iCol - 1] + " (read only)";
				if (_modified[iCol - 1])
					return "*" + _languages[iCol - 1];
				return _languages[iCol - 1];
			}
			public override System.String getCell(System.String iKey, System.Int32 iCol)
			{
				// Column 0 shows the key itself, and the other columns read the value from the
				// session's catalog by catalog name.
				if (iCol == 0)
					return iKey;
				return outerInstance._Table.getSession().getMessageCatalog().get(_file.getName().Substring(0, _file.getName().Length - 7), iKey);
			}
			public override void  getKeys(System.Int32 iOffset, System.String[] oKeys)
			{
				System.Array.Copy(_keys, 0, oKeys, 0, _keys.Length);
			}
			public virtual System.Int32 getType(System.Int32 iRow, System.Int32 iCol)
			{
				return 0;
			}
			public virtual System.String getImage(System.Int32 iRow, System.Int32 iCol)
			{
				return "CATMessageCatalogEditorEmpty.gif";
			}
			
			private CATMessageCatalogEditor outerInstance;
			
			public CATMsgCatalogModel(CATMessageCatalogEditor enclosing)
			{
				outerInstance = enclosing;
			}
		}
	}
}
