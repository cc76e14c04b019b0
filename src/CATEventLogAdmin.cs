/*
 * Admin panel for the event log manager of the session's environment: text fields for the
 * connection driver entries, Start and Stop buttons, default activity check boxes per severity,
 * and a table of thematics with one toggle per severity. Each handler fetches the manager from the
 * session's environment and writes to it directly, and onSave calls its save. The table model keys
 * rows by their index as a decimal string into _thematics, a list of thematic names that only
 * start fills. getState and setState look the thematic up by that name on every call, so changes
 * land on the manager's object rather than on a copy held here.
 */
using System;
using java.util;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsyeventlog;
using com.quavanex.catjsystem;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjsystem.catjsyadmin
{
	/// Event Log Admin working panel implementation.
	public class CATEventLogAdmin : CATKeyTableModel, CATRequestListener
	{
		/// <summary>
		/// Fills the driver fields from the stored array in the order URL, user, password, driver,
		/// stopping at the array's length, so a two-entry array fills URL and user only. Then
		/// mirrors the default activity flags into the check boxes, sets the buttons and binds the
		/// table with selection turned off.
		/// </summary>
		public virtual void  onCreate(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEventManagerImpl em = CATEventManager.getImpl(iDialog.getSession().getEnv());
			System.String[] connectionDriver = em.getConnectionDriver();
			if (connectionDriver != null)
			{
				_dbURL.setText(connectionDriver[0]);
				if (connectionDriver.Length > 1)
				{
					_dbUser.setText(connectionDriver[1]);
					if (connectionDriver.Length > 2)
					{
						_dbPassword.setText(connectionDriver[2]);
						if (connectionDriver.Length > 3)
							_dbDriver.setText(connectionDriver[3]);
					}
				}
			}
			
			_DefaultThemActivity.setState(em.getDefaultThematicsGlobalActivity());
			_DefaultErrorActivity.setState(em.getDefaultThematicsActivity(CATEventThematics.__SEVERITY_ERROR));
			_DefaultWarningActivity.setState(em.getDefaultThematicsActivity((short) CATEventThematics.__SEVERITY_WARNING));
			_DefaultInfoActivity.setState(em.getDefaultThematicsActivity(CATEventThematics.__SEVERITY_INFO));
			_DefaultStatsActivity.setState(em.getDefaultThematicsActivity(CATEventThematics.__SEVERITY_STATS));
			
			updateButtons();
			
			_ThematicsTable.setKeyModel(this);
			_ThematicsTable.setSelectionMode(CATTable.__MODE_NONE);
		}
		
		/// <summary>
		/// Enables exactly one of Start and Stop according to whether the manager is active; called
		/// after each state change so the buttons follow it.
		/// </summary>
		private void  updateButtons()
		{
			CATEventManager em = CATEventManager.getImpl(_ThematicsTable.getSession().getEnv());
			bool active = em.isActive();
			_Start.setEnable(!active);
			_Stop.setEnable(active);
		}
		/// <summary>
		/// Switches the manager on, then refreshes the buttons.
		/// </summary>
		public virtual void  onStart(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEventManager em = CATEventManager.getImpl(iDialog.getSession().getEnv());
			em.setActive(true);
			updateButtons();
		}
		
		/// <summary>
		/// Switches the manager off, then refreshes the buttons.
		/// </summary>
		public virtual void  onStop(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEventManager em = CATEventManager.getImpl(iDialog.getSession().getEnv());
			em.setActive(false);
			updateButtons();
		}
		
		/// <summary>
		/// Builds the driver array in the order onCreate reads it. An empty URL leaves the setting
		/// unchanged; each later entry is added only when every earlier one is non-empty, so with
		/// URL, user and driver filled but password blank the array holds two entries and the
		/// driver is dropped.
		/// </summary>
		public virtual void  onSetDriver(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			if (_dbURL.getText().Length == 0)
				return ;
			
			Vector driver = new Vector();
			driver.addElement(_dbURL.getText());
			if (_dbUser.getText().Length > 0)
			{
				driver.addElement(_dbUser.getText());
				if (_dbPassword.getText().Length > 0)
				{
					driver.addElement(_dbPassword.getText());
					if (_dbDriver.getText().Length > 0)
						driver.addElement(_dbDriver.getText());
				}
			}
			// copyInto needs an array at least as large as the vector, so it is sized from
			// driver.size().
			String[] tab = new String[driver.size()];
			driver.copyInto(tab);
			CATEventManager em = CATEventManager.getImpl(iDialog.getSession().getEnv());
			em.setConnectionDriver(tab);
		}
		
		/// <summary>
		/// Persists the manager's settings through its save.
		/// </summary>
		public virtual void  onSave(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEventManager em = CATEventManager.getImpl(iDialog.getSession().getEnv());
			em.save();
		}
		
		/// <summary>
		/// Toggles the clicked cell: the row index becomes the string key that getKeys produces,
		/// and the column picks overall activity or one severity in setState.
		/// </summary>
		public virtual void  onCellAction(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			int col = ((CATCellActionNotification) iNotification).getSelection()._column;
			int row = ((CATCellActionNotification) iNotification).getSelection()._row;
			System.String key = System.Convert.ToString(row);
			setState(key, col, !getState(key, col));
		}
		
		public virtual void  onCellMenu(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
		}
		
		/// <summary>
		/// Each default-activity handler copies its check box into the matching default on the
		/// manager: the global one here, one severity in each of the next four.
		/// </summary>
		public virtual void  onDfltThemActivity(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEventManager em = CATEventManager.getImpl(iDialog.getSession().getEnv());
			em.setDefaultThematicsGlobalActivity(_DefaultThemActivity.getState());
		} 
		
		public virtual void  onDfltErrorActivity(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEventManager em = CATEventManager.getImpl(iDialog.getSession().getEnv());
			em.setDefaultThematicsActivity(CATEventThematics.__SEVERITY_ERROR, _DefaultErrorActivity.getState());
		} 
		
		public virtual void  onDfltWarningActivity(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEventManager em = CATEventManager.getImpl(iDialog.getSession().getEnv());
			em.setDefaultThematicsActivity((short) CATEventThematics.__SEVERITY_WARNING, _DefaultWarningActivity.getState());
		}
		
		public virtual void  onDfltInfoActivity(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEventManager em = CATEventManager.getImpl(iDialog.getSession().getEnv());
			em.setDefaultThematicsActivity(CATEventThematics.__SEVERITY_INFO, _DefaultInfoActivity.getState());
		} 
		
		public virtual void  onDfltStatActivity(CATDialog iDialog, CATNotification iNotification, System.Object iData)
		{
			CATEventManager em = CATEventManager.getImpl(iDialog.getSession().getEnv());
			em.setDefaultThematicsActivity(CATEventThematics.__SEVERITY_STATS, _DefaultStatsActivity.getState());
		}
		
		/// <summary>
		/// Rebuilds the row list from the manager's current thematics, keeping only their names in
		/// enumeration order, so key "N" refers to the Nth name.
		/// </summary>
		public override void start(CATSession iSession)
		{
			_thematics = new Vector();
			Enumeration themEnum = CATEventManager.getImpl(_ThematicsTable.getSession().getEnv()).getThematics();
			while (themEnum.hasMoreElements())
			{
				_thematics.addElement(((CATEventThematics) themEnum.nextElement()).getName());
			}
		}
		
		public override void  stop(CATSession iSession)
		{
		}
		
		/// <summary>
		/// _thematics is assigned only in start, so start must run before the table asks for rows.
		/// </summary>
		public override int getKeyCount()
		{
			return _thematics.size();
		}
		
		/// <summary>
		/// Five columns: overall activity and the four severities, matching getState, setState and
		/// getColumnTitle.
		/// </summary>
		public override int getColumnCount()
		{
			return 5;
		}
		
		public virtual void  setEnable(int iRow, int iCol, bool iValue)
		{
		}
		
		public virtual bool getEnable(int iRow, int iCol)
		{
			return true;
		}
		
		/// <summary>
		/// Parses the key back into a row index and returns the thematic name for column 0; other
		/// columns return null, their values coming from getState.
		/// </summary>
		public override System.String getCell(System.String iKey, int iCol)
		{
			int row = System.Int32.Parse(iKey);
			if (iCol == 0)
				return (System.String) _thematics.elementAt(row);
			else
				return null;
		}
		
		/// <summary>
		/// Resolves the row's thematic by name and sets overall activity for column 0 or one
		/// severity's activity for columns 1 to 4; any other column changes nothing.
		/// </summary>
		public virtual void  setState(System.String iKey, int iCol, bool iVal)
		{
			int row = System.Int32.Parse(iKey);
			CATEventThematics thematics = CATEventManager.getThematics(_ThematicsTable.getSession().getEnv(), (System.String) _thematics.elementAt(row));
			
			if (iCol == 0)
				thematics.setActive(iVal);
			if (iCol == 1)
				thematics.setActive(CATEventThematics.__SEVERITY_ERROR, iVal);
			if (iCol == 2)
				thematics.setActive(CATEventThematics.__SEVERITY_WARNING, iVal);
			if (iCol == 3)
				thematics.setActive(CATEventThematics.__SEVERITY_INFO, iVal);
			if (iCol == 4)
				thematics.setActive(CATEventThematics.__SEVERITY_STATS, iVal);
		}
		
		public virtual System.String getImage(int iRow, int iColumn)
		{
			return "";
		}
		
		public virtual System.String getLink(int iRow, int iColumn)
		{
			return null;
		}
		
		/// <summary>
		/// Mirror of setState for reading; columns outside 0 to 4 read false.
		/// </summary>
		public override bool getState(System.String iKey, int iCol)
		{
			int row = System.Int32.Parse(iKey);
			
			CATEventThematics thematics = CATEventManager.getThematics(_ThematicsTable.getSession().getEnv(), (System.String) _thematics.elementAt(row));
			
			if (iCol == 0)
				return thematics.isActive();
			if (iCol == 1)
				return thematics.isActive(CATEventThematics.__SEVERITY_ERROR);
			if (iCol == 2)
				return thematics.isActive(CATEventThematics.__SEVERITY_WARNING);
			if (iCol == 3)
				return thematics.isActive(CATEventThematics.__SEVERITY_INFO);
			if (iCol == 4)
				return thematics.isActive(CATEventThematics.__SEVERITY_STATS);
			
			return false;
		}
		
		/// <summary>
		/// Column 0 is reported with type 0 and every other column with type 2, separating the name
		/// column from the state columns.
		/// </summary>
		public override int getType(System.String iKey, int iCol)
		{
			if (iCol == 0)
				return 0;
			return 2;
		}
		
		/// <summary>
		/// Fixed titles rather than localized texts; an out-of-range column gets an empty title.
		/// </summary>
		public override System.String getColumnTitle(int iCol)
		{
			if (iCol == 0)
				return "Name";
			if (iCol == 1)
				return "ERROR";
			if (iCol == 2)
				return "WARNING";
			if (iCol == 3)
				return "INFO";
			if (iCol == 4)
				return "STATS";
			return "";
		}
		
		public virtual CATMenuModel getContextualMenu(int iRow, int iCol)
		{
			return _menu;
		}
		
		/// <summary>
		/// Keys are the row indices from iOffset on, as strings: offset 3 with a two-slot array
		/// gives "3" and "4".
		/// </summary>
		public override void  getKeys(int iOffset, System.String[] oKeys)
		{
			for (int i = 0; i < oKeys.Length; i++)
				oKeys[i] = System.Convert.ToString(i + iOffset);
		}
		public CATTextField _dbURL;
		public CATTextField _dbUser;
		public CATTextField _dbPassword;
		public CATTextField _dbDriver;
		public CATButton _Start;
		public CATButton _Stop;
		public CATTable _ThematicsTable;
		public CATCheckBox _DefaultThemActivity;
		public CATCheckBox _DefaultErrorActivity;
		public CATCheckBox _DefaultWarningActivity;
		public CATCheckBox _DefaultInfoActivity;
		public CATCheckBox _DefaultStatsActivity;
		private MenuModel _menu;
		/// <summary>
		/// Thematic names in row order, filled by start.
		/// </summary>
		private Vector _thematics;
		
		
		public CATEventLogAdmin() : base()
		{
		}

        /// Contextual menu model class.
        public class MenuModel : System.Object, CATMenuModel
        {
            /// <summary>
            /// Command list given by the creator, enumerated by getItems.
            /// </summary>
            private Vector _items;

            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
            private CATEventLogAdmin _enclosing_instance;

            public MenuModel(CATEventLogAdmin enclosingInstance, Vector iItems)
            {
                _enclosing_instance = enclosingInstance;
                _items = iItems;
            }

            /// Implementation of the CATMenuModel method.
            /// <br><b>Role</b>: Return if this command is a submenu
            public virtual bool isSubMenu(System.String iCmd, System.Object iContext)
            {
                return false;
            }

            /// Implementation of the CATMenuModel method.
            /// <br><b>Role</b>: Return if a menu entry is active
            public virtual bool isChecked(System.String iCmd, System.Object iContext)
            {
                return false;
            }

            /// Implementation of the CATMenuModel method.
            /// <br><b>Role</b>: Return if a menu entry is an optional checkbox entry
            public virtual bool isCheckBox(System.String iCmd, System.Object iContext)
            {
                return false;
            }

            /// Implementation of the CATMenuModel method.
            /// <br><b>Role</b>: Returns the command icon
            public virtual System.String getItemIcon(System.String iCmd, System.Object iContext)
            {
                return null;
            }

            /// Implementation of the CATMenuModel method.
            /// <br><b>Role</b>: Returns the command label
            public virtual System.String getItemLabel(System.String iCmd, System.Object iContext)
            {
                // Labels are the command strings themselves.
                return iCmd;
            }

            /// Implementation of the CATMenuModel method.
            /// <br><b>Role</b>: Returns the menu enumeration associated with command
            public virtual Enumeration getItems(System.String iCmd, object iContext)
            {
                // Every command gets the same item list, whatever iCmd or the context.
                return _items.elements();
            }
        }
    }
}
