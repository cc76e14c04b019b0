/*
 * Presents the variables of the session's environment as a two-column name/value table, lets the
 * user set, edit, delete and save them, and also lists environment names in a one-column table
 * whose cell selection opens the editor for that name. Every read and write goes through
 * getEnvRep, which keeps one CATEnvironmentRepository per environment name in the option panel, so
 * the table, the form fields and saving all act on the same object. onDocumentChanged sets
 * _EnvName from the session and installs this object as the table's key model, so it has to run
 * before the table reads rows. After each change the handlers call start and then refreshContent.
 */
using System;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsyenv;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjsystem.catjsyadmin
{
    [com.ms.vjsharp.cor.JavaInterfaces("1;com/quavanex/catjdialog/CATKeyTableModelCtxMenuEx;")]
    public class CATEnvironmentContent : CATKeyTableModel, CATKeyTableModelCtxMenuEx
	{
		/// <summary>
		/// Name of the environment being edited, set by onDocumentChanged from the table's session;
		/// every repository lookup uses it.
		/// </summary>
		private string _EnvName;
		
		/// <summary>
		/// Edit/Delete menu model used both as the table toolbar and as the contextual menu;
		/// rebuilt on create and on each document change.
		/// </summary>
		private CATMenuModel _menu;
		
		public CATOptionPanel _Option;
		
		public CATTable _Content;
		
		public CATTextField _Name;
		
		public CATTextField _Value;
		
		public CATDialogBox _DialogBox;
		
		/// <summary>
		/// Returns the repository cached in the option panel under "Environment_" plus the name,
		/// creating and registering one on first use so later calls for the same name share it; for
		/// "Prod" the key is "Environment_Prod". If the repository constructor fails to open the
		/// environment, its exception reaches the caller.
		/// </summary>
		public virtual CATEnvironmentRepository getEnvRep(string iName)
		{
			CATEnvironmentRepository rep = (CATEnvironmentRepository) _Option.getOptionRepository("Environment_" + iName);
			if (rep == null)
			{
				rep = new CATEnvironmentRepository(iName);
				_Option.setOptionRepository("Environment_" + iName, rep);
			}
			return rep;
		}
		
		/// <summary>
		/// Fills oKeys with variable names starting at iOffset; exactly oKeys.Length names are
		/// copied, so iOffset plus that length must not exceed getKeyCount or Array.Copy throws.
		/// </summary>
		public override void  getKeys(int iOffset, string[] oKeys)
		{
			CATEnvironmentRepository rep = getEnvRep(_EnvName);
			Array.Copy(rep.getVariables(), iOffset, oKeys, 0, oKeys.Length);
		}
		
		/// <summary>
		/// Column 0 shows the key itself, column 1 the variable's value with an empty string when
		/// unset; any other column yields null.
		/// </summary>
		public override string getCell(string iKey, int iColumn)
		{
			if (iColumn == 0)
				return iKey;
			else if (iColumn == 1)
			{
				CATEnvironmentRepository rep = getEnvRep(_EnvName);
				return rep.getValue(iKey, "");
			}
			return null;
		}
		
		public override int getColumnCount()
		{
			return 2;
		}
		
		/// <summary>
		/// Titles come from the table's localized texts, falling back to Name and Value.
		/// </summary>
		public override string getColumnTitle(int iColumn)
		{
			if (iColumn == 0)
				return _Content.getNLS("Column.Name", "Name");
			else if (iColumn == 1)
				return _Content.getNLS("Column.Value", "Value");
			return null;
		}
		
		/// <summary>
		/// Row count is the number of variables in the current environment's repository.
		/// </summary>
		public override int getKeyCount()
		{
			CATEnvironmentRepository rep = getEnvRep(_EnvName);
			return rep.getVariablesLength();
		}
		
		/// <summary>
		/// Attaches the Edit/Delete menu as the table's toolbar when the dialog is built.
		/// </summary>
		public virtual void  onCreate(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			_menu = new MenuModel(this, iDialog);
			_Content.setToolbar(_menu);
		}
		
		/// <summary>
		/// Pops this panel off the document manager's stack, the counterpart of the stack call in
		/// CATEnvironmentList.onCellSelect.
		/// </summary>
		public virtual void  onClose(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATDocumentManager.getDocumentManager(iDialog).unstack();
		}
		
		/// <summary>
		/// Writes the environment through the repository's flush, whose save failure is thrown out
		/// of this handler.
		/// </summary>
		public virtual void  onOK(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEnvironmentRepository rep = getEnvRep(_EnvName);
			rep.flush(iDialog.getSession(), true);
		}

       /// <summary>
       /// Same as onOK.
       /// </summary>
       public virtual void onSave(CATDialog iDialog, CATNotification iNotification, System.Object iData)
        {
            CATEnvironmentRepository rep = getEnvRep(_EnvName);
            rep.flush(iDialog.getSession(), true);
        }


		/// <summary>
		/// Stores the Name/Value fields as a variable only when the name field is non-empty; the
		/// repository sends its change notification, then the table is reloaded.
		/// </summary>
		public virtual void  onSet(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			if (!_Name.getText().Equals(""))
			{
				CATEnvironmentRepository rep = getEnvRep(_EnvName);
				rep.setValue(_Name.getText(), _Value.getText());
				start(iDialog.getSession());
				refreshContent();
			}
		}
		
		/// <summary>
		/// Removes the variable named in the Name field, clears both fields, then reloads the
		/// table.
		/// </summary>
		public virtual void  onDelete(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEnvironmentRepository rep = getEnvRep(_EnvName);
			rep.delVariable(_Name.getText());
			_Name.setText("");
			_Value.setText("");
			start(iDialog.getSession());
			refreshContent();
		}
		
		private const System.String CMD_EDIT = "Edit";
		private const System.String CMD_DELETE = "Delete";
		/// <summary>
		/// Command identifiers of the menu; onCommand and MenuModel.getItemIcon compare against
		/// these same strings, so they must stay in step.
		/// </summary>
		private static readonly System.String[] _commands = new System.String[] { CMD_EDIT, CMD_DELETE };

        public CATEnvironmentContent()
        {
        }
		
		/// <summary>
		/// Acts on the first selected key. A zero-length selection returns at once; a null
		/// selection leaves the key empty and neither branch runs, since both require sel to be
		/// non-null. Delete removes the variable and reloads; Edit copies the key and its value
		/// into the form fields so onSet can store a change.
		/// </summary>
		public virtual void  onCommand(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATMenuNotification menuNotification = (CATMenuNotification) iNotification;
			System.String keyTarget = "";
			System.String[] sel = _Content.getSelectedKeys();
			if (sel != null)
				if (sel.Length > 0)
					keyTarget = sel[0];
				else
					return ;
			
			if (menuNotification.getCommand().Equals(CMD_DELETE) && (sel != null))
			{
				CATEnvironmentRepository rep = getEnvRep(_EnvName);
				rep.delVariable(keyTarget);
				// The deleted key is no longer a row, so the selection is cleared before
				// reloading.
				_Content.setSelectedKeys(null);
				start(iDialog.getSession());
				refreshContent();
			}
			else if (menuNotification.getCommand().Equals(CMD_EDIT) && (sel != null))
			{
				_Name.setText(keyTarget);
				CATEnvironmentRepository rep = getEnvRep(_EnvName);
				_Value.setText(rep.getValue(keyTarget, ""));
			}
		}
		
		/// <summary>
		/// Runs when the session's document changes: reads the current environment name, binds this
		/// object as the key model and builds a fresh menu for the dialog.
		/// </summary>
		public virtual void  onDocumentChanged(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			_EnvName = _Content.getSession().getEnv().getName();
			_Content.setKeyModel(this);
			_menu = new MenuModel(this, iDialog);
			_Content.setToolbar(_menu);
		}
		/// <summary>
		/// The same menu serves every cell; key and column are ignored.
		/// </summary>
		public virtual CATMenuModel getContextualMenu(System.String iKey, int iCol)
		{
			return _menu;
		}

        /// <summary>
        /// Simple menu over the two commands, adding an icon for each.
        /// </summary>
        private class MenuModel : CATSimpleMenuModel
        {
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
            private CATEnvironmentContent _enclosing_instance;

            public MenuModel(CATEnvironmentContent enclosingInstance, CATDialog iDialog)
                : base(iDialog, _commands)
            {
                _enclosing_instance = enclosingInstance;
            }

            /// <summary>
            /// Edit and Delete get their icon paths; a null or unknown command gets no icon.
            /// </summary>
            public override string getItemIcon(string iCommandID, object iContext)
            {
                string icon = null;
                if (iCommandID != null)
                {
                    if (iCommandID.Equals(CMD_EDIT))
                    {
                        icon = "icons/small/I_CMD_JDGEdit.gif";
                    }
                    else if (iCommandID.Equals(CMD_DELETE))
                    {
                        icon = "icons/small/I_CMD_JDGDel.gif";
                    }
                }
                return icon;
            }
        }
    }

    /// <summary>
    /// Dialog listing environment names in one column; selecting a cell opens the editor panel for
    /// that name.
    /// </summary>
    public class CATEnvironmentList : CATUserDialog
    {
        public CATTable _Content;
        public CATEnvironmentList() : base()
        {
        }
        public CATEnvironmentList(CATDialog iParent, string iName)
            : base(iParent, iName, "CATJadEnvList")
        {

        }
        /// <summary>
        /// Stacks the CATJadEnvEditor document with the selected cell's key, which is the
        /// environment name.
        /// </summary>
        public virtual void onCellSelect(CATDialog iDialog, CATNotification iNotification, System.Object iData)
        {
            CATTable table = (CATTable)iDialog;
            CATCellSelection cellSel = table.getSelection();
            CATDocumentManager.getDocumentManager(iDialog).stack("CATJadEnvEditor", cellSel._key);
        }
        /// <summary>
        /// Key model whose keys are the environment names; the single cell shows the key.
        /// </summary>
        private class ListModel : CATKeyTableModel
        {
            private CATEnvironmentList _enclosing_instance;
            public override string getCell(System.String iKey, int iColumn)
            {
                return iKey;
            }
            /// <summary>
            /// Names of the environments the host knows, read again on every call.
            /// </summary>
            public override int getKeyCount()
            {
                return CATEnvironment.getEnvironmentNames().Length;
            }
            public override void  getKeys(int iOffset, string[] oKeys)
            {
                // Copies oKeys.Length names starting at iOffset from a fresh read of the names.
                Array.Copy(CATEnvironment.getEnvironmentNames(), iOffset, oKeys, 0, oKeys.Length);
            }
            public override int getColumnCount()
            {
                return 1;
            }
            public override string getColumnTitle(int iColumn)
            {
                return _enclosing_instance._Content.getNLS("Column.Name", "Name");
            }
            internal ListModel(CATEnvironmentList enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }
            private void  InitBlock(CATEnvironmentList enclosingInstance)
            {
                _enclosing_instance = enclosingInstance;
            }
        }
        /// <summary>
        /// Installs the name list as the table's model when the dialog is created.
        /// </summary>
        public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, System.Object iData)
        {
            _Content.setKeyModel(new ListModel(this));
        }
    }
}
