/*
 * Backs a debug panel with a look combo box and tables of dialog commands, traces and environment
 * variables. onCreate fills the look list from theme files, selects the current theme and binds
 * each table to its own model; CommandTableModel and TraceTableModel load their names in start and
 * drop them in stop, while EnvTableModel reads the environment on each call. Selecting a command
 * activates it, clicking a trace flips its state, and onApply stores the chosen look in
 * CATDialogLook. The remaining handlers stack the environment editor or reload the HTML theme.
 */
namespace com.quavanex.catjsystem.catjsyadmin {
    using com.quavanex.catjdialog;
    using com.quavanex.catjdialog.theme;
    using com.quavanex.catjsystem.catjsyenv;
    using com.quavanex.catjsystem.catjsyxml;
    using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;
    
    
    public class CATDebugController {
        
        public CATComboBox _Look;
        
        public CATTable _Commands;
        
        public CATTable _Traces;
        
        public CATTable _env;
        
        public virtual void onEditEnv(CATDialog iDialog, CATNotification iNotification, 
                object iData) {
            CATDocumentManager.getDocumentManager(iDialog).stack("CATJadEnvEditor", null);
        }
        
        public virtual void onCreate(CATDialog iSource, CATNotification iNotification, 
                object iData) {
            // Theme names come from the files ending in ".XMLTheme" under resources/stylesheets of
            // the install path.
            string[] skins = CATUtilities.searchFileNames(this._Look.getSession().getEnv().getValue("CATInstallPath", null), "resources/stylesheets", ".XMLTheme");
            for (int i = 0; i < skins.Length; i++) {
                this._Look.addItem(skins[i]);
            }
            string look = CATTheme.getThemeName(this._Look);
            this._Look.setSelection(look);
            
            this._Commands.setKeyModel(new CATDebugController.CommandTableModel(this, this._Commands));
            
            this._Traces.setKeyModel(new CATDebugController.TraceTableModel(this));
            // Rows cannot be selected; traces change only through the cell action handled by
            // onTrace.
            this._Traces.setSelectionMode(CATTable.__MODE_NONE);
            
            this._env.setKeyModel(new CATDebugController.EnvTableModel(this, this._env.getSession().getEnv()));
        }
        
        public virtual void onApply(CATDialog iSource, CATNotification iNotification, 
                object iData) {
            // Only the environment value is set here; nothing else on the panel changes.
            this._Look.getSession().getEnv().setValue("CATDialogLook", this._Look.getSelection());
        }
        
        public virtual void onCommand(CATDialog iSource, CATNotification iNotification, 
                object iData) {
            // The row key is a dialog name listed by CommandTableModel and is activated in the
            // panel's document manager.
            string command = this._Commands.getSelection()._key;
            CATDocumentManager.getDocumentManager(this._Commands).activate(
                    command, null);
        }
        
        public virtual void onTrace(CATDialog iSource, CATNotification iNotification, 
                object iData) {
            // tick is always true, so the argument is the opposite of isActivated(): an active
            // trace is turned off and an inactive one on.
            bool tick = true;
            string trace = ((CATCellActionNotification)iNotification).getSelection()._key;
            CATTrace t = CATTrace.getTrace(trace);
            t.activate((t.isActivated() && tick) == false);
            // The refresh makes the table read getState again and show the new state.
            this._Traces.getKeyModel().refreshContent();
        }

        public virtual void onReloadTheme(
                CATDialog iSource,
                CATNotification iNotification,
                object iData) {
            com.quavanex.catjdialog.catjdghtml.CATHTMLTheme.reloadTheme();
        }
        
        private class CommandTableModel : CATKeyTableModel {
            
            private CATTable _table;
            
            private string[] _commands;

            private CATDebugController _owner;
            
            /// <summary>
            /// The table starts sorted ascending on its only column.
            /// </summary>
            public CommandTableModel(CATDebugController owner, CATTable iTable) {
                this._owner = owner;
                this._table = null;
                this._commands = null;
                this._table = iTable;
                this._table.sort(0, true);
            }
            
            public override void getKeys(int iFirst, string[] oKeys) {
                global::System.Array.Copy(_commands, iFirst, oKeys, 0, oKeys.Length);
            }
            
            public override string getCell(string iKey, int iColumn) {
                return iKey;
            }
            
            public override int getColumnCount() {
                return 1;
            }

            public override string getColumnTitle(int iColumn) {
                return "Command Name";
            }

            public override int getKeyCount() {
                return _commands.Length;
            }

            public override bool isColumnSortable(int iColumn) {
                return true;
            }

            public override void start(CATSession iSession) {
                _commands = CATUtilities.searchFileNames(iSession.getEnv().getValue("CATInstallPath", null), "resources/dialog", ".XMLDlg");
                // start applies the table's last sort direction to the fresh list, so a reload
                // keeps the order last chosen; with no last sort the list stays in search order.
                if (null != this._table.getLastSort()) {
                    CATSortServices.sort(_commands, CATSortServices.getStringComparator(false), this._table.getLastSort()._ascending);
                }
            }

            public override void stop(CATSession iSession) {
                _commands = null;
            }
        }
        
        private class EnvTableModel : CATKeyTableModel {
            
            private CATEnvironment _env;

            private CATDebugController _owner;
            
            public EnvTableModel(CATDebugController owner, CATEnvironment iEnv) {
                this._owner = owner;
                this._env = iEnv;
            }
            
            public override void getKeys(int iFirst, string[] oKeys) {
                // Variables are read from the environment at every call, so added or removed
                // variables show on the next refresh without any start.
                global::System.Array.Copy(_env.getVariables(), iFirst, oKeys, 0, oKeys.Length);
            }
            
            public override string getCell(string iKey, int iColumn) {
                if (iColumn == 0) {
                    return iKey;
                }
                // A variable the environment has no value for shows "- empty -".
                return _env.getValue(iKey, "- empty -");
            }
            
            public override int getColumnCount() {
                return 2;
            }

            public override string getColumnTitle(int iColumn) {
                if (iColumn == 0) {
                    return "Variable";
                }
                return "Value";
            }

            public override int getKeyCount() {
                return _env.getVariables().Length;
            }
        }
        
        private class TraceTableModel : CATKeyTableModel {
            
            private string[] _traces;

            private CATDebugController _owner;
            
            public override void getKeys(int iFirst, string[] oKeys) {
                global::System.Array.Copy(_traces, iFirst, oKeys, 0, oKeys.Length);
            }
            
            public override string getCell(string iKey, int iColumn) {
                return iKey;
            }
            
            public override int getColumnCount() {
                return 1;
            }

            public override string getColumnTitle(int iColumn) {
                return "Trace Name";
            }

            public override int getKeyCount() {
                return _traces.Length;
            }

            public override int getType(string iKey, int iColumn) {
                return 2;
            }

            /// <summary>
            /// The cell mirrors whether the trace is active, which onTrace flips.
            /// </summary>
            public override bool getState(string iKey, int iColumn) {
                return CATTrace.getTrace(iKey).isActivated();
            }

            public override void start(CATSession iSession) {
                // The names are copied into a Vector, sorted with CATUtilities.sort and copied
                // back, so the table lists traces in that sorted order.
                _traces = CATTrace.getTraces();
                java.util.Vector names = new java.util.Vector(
                        _traces.Length);
                for (int i = 0; i < _traces.Length; i++) {
                    names.addElement(_traces[i]);
                }
                CATUtilities.sort(names);
                this._traces = new string[names.size()];
                names.copyInto(this._traces);
            }

            public override void stop(CATSession iSession) {
                _traces = null;
            }

            public TraceTableModel(CATDebugController owner) {
                this._owner = owner;
            }
        }
    }
}
