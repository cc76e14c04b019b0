/*
 * Records several command windows at once from a portal dialog. onCreate moves the record support
 * from the window named by the dialog's document to the window named "STACK", builds a list of
 * window names to hide, and installs a one-column table model listing every other command window
 * with a boolean state showing whether it records. A cell action (onRecordMgr) toggles recording
 * for that window, and on attach first logs its active command. onComment and onCheck write into
 * the shared record; onStop closes it, detaches it from every recording window and unstacks the
 * dialog. The model reads _excludeMgrs and getDocMgr through its controller, so onCreate must set
 * them before the table starts the model.
 */
using com.quavanex.catjdialog;
using com.ms.vjsharp.cor;
using com.ms.vjsharp.lang;
using java.util;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjsystem.catjsyadmin
{
    public class CATODTPortalController
    {
        /// <summary>
        /// Key model whose keys are window names captured by start; getCell and getState look the
        /// window up again by name on each call.
        /// </summary>
        [JavaFlags(34), InnerAttribute]
        private class DocumentManagersModel : CATKeyTableModel
        {
            /// <summary>
            /// Snapshot set by start and cleared by stop; getKeys and getKeyCount need start to
            /// have run since the last stop.
            /// </summary>
            private string[] _names;
            [JavaFlags(32770), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
            private CATODTPortalController _controller;
            public override void getKeys(int iFirst, string[] oKeys)
            {
                // Copies exactly oKeys.Length names starting at iFirst; the caller keeps iFirst +
                // oKeys.Length within getKeyCount.
                java.lang.System.arraycopy(_names, iFirst, oKeys, 0, oKeys.Length);
            }

            public override string getCell(string iKey, int iColumn)
            {
                CATDocumentManager manager = _controller.getDocMgr(iKey);
                CATDialog command = manager.getActiveCommand();
                // A window with no active command is shown by its own name.
                if (command == null)
                {
                    return manager.getName();
                }
                string label = null;
                // Frames and boxes show "title (name)", e.g. title "Open" and name "OpenCmd" give
                // "Open (OpenCmd)"; any other dialog shows only its name.
                if (command is CATDialogFrame)
                {
                    label = ((CATDialogFrame)command).getTitle().ToString() + " (" + command.getName().ToString() + ")";
                }
                else if (command is CATDialogBox)
                {
                    label = ((CATDialogBox)command).getTitle().ToString() + " (" + command.getName().ToString() + ")";
                }
                else
                {
                    label = command.getName();
                }
                return label;
            }

            public override int getColumnCount()
            {
                return 1;
            }

            public override string getColumnTitle(int iColumn)
            {
                // The column title comes from the table's getNLS lookup rather than a fixed
                // string.
                return _controller._DocMgrs.getNLS("Portlets", "Record Portlets");
            }

            public override int getKeyCount()
            {
                return _names.Length;
            }

            public override int getType(string iKey, int iColumn)
            {
                // Every cell reports the same type, 2, whatever the key or column.
                return 2;
            }

            public override bool getState(string iKey, int iColumn)
            {
                CATDocumentManager manager = _controller.getDocMgr(iKey);
                int state;
                // True exactly when the window has record support, so the state follows what
                // onRecordMgr toggles.
                if (manager.getRecordSupport() == null)
                {
                    state = 0;
                }
                else
                {
                    state = 1;
                }
                return state != 0;
            }

            public override void start(CATSession iSession)
            {
                Vector names = new Vector();
                CATSessionManager sessionManager = CATSessionManager.getSessionManager(_controller._DocMgrs.getSession());
                CATDocumentManager[] windows = sessionManager.getAllCommandWindows();
                int i;
                for (i = 0; i < windows.Length; i++)
                {
                    // Names in _excludeMgrs, that is the recorded document's window, "STACK" and
                    // this dialog's own window, are left out of the table.
                    if (!_controller._excludeMgrs.contains(windows[i].getName()))
                    {
                        names.addElement(windows[i].getName());
                    }
                }
                int count = names.size();
                if (count >= 0)
                {
                }
                else
                {
                    throw new java.lang.NegativeArraySizeException();
                }
                _names = new string[count];
                names.copyInto(_names);
            }

            public override void stop(CATSession iSession)
            {
                // Dropping the snapshot means getKeys and getKeyCount must not be called again
                // until the next start.
                _names = null;
            }

            [JavaFlags(2)]
            public DocumentManagersModel(CATODTPortalController iController)
            {
                _controller = iController;
                if (iController == null)
                {
                    ObjectImpl.getClass(iController);
                }
            }

            [JavaThrownExceptions("1;java/lang/CloneNotSupportedException;"), JavaFlags(4227077)]
            public override object MemberwiseClone()
            {
                ObjectImpl.clone(this);
                return base.MemberwiseClone();
            }

            [JavaFlags(4227073)]
            public override string ToString()
            {
                return ObjectImpl.jloToString(this);
            }
        }
        public CATTable _DocMgrs;
        public CATTextField _CommentArea;
        /// <summary>
        /// Shared record taken from the recorded window in onCreate; every window that records
        /// writes into it, and onStop closes it and sets it to null.
        /// </summary>
        private CATRecord _record;
        /// <summary>
        /// Window names hidden from the table; filled in onCreate before the model is created.
        /// </summary>
        private Vector _excludeMgrs;
        private static string[] _commands;
        public CATODTPortalController()
        {
        }

        public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // With no document, or no window of that name, onCreate stops here: _record stays
            // null, so onComment, onCheck and onStop only unstack.
            string document = CATDocumentManager.getDocument(iDialog);
            if (document == null || StringImpl.length(document) == 0)
            {
                return;
            }
            CATDocumentManager recordedManager = getDocMgr(document);
            if (recordedManager == null)
            {
                return;
            }
            _record = recordedManager.getRecordSupport();
            // The original window is detached before "STACK" gets the record, so from here on the
            // record is attached to "STACK" and not to the window it came from.
            recordedManager._internalSetRecordSupport(null);
            _record.recordNewStackerSessionManager();
            CATDocumentManager stackManager = getDocMgr("STACK");
            stackManager._internalSetRecordSupport(_record);
            _excludeMgrs = new Vector();
            _excludeMgrs.addElement(document);
            _excludeMgrs.addElement("STACK");
            // The portal's own window is hidden so it does not list itself.
            string ownName = CATDocumentManager.getDocumentManager(iDialog).getName();
            _excludeMgrs.addElement(ownName);
            // The model is created after _excludeMgrs is filled, since its start method reads that
            // list.
            _DocMgrs.setKeyModel(new CATODTPortalController.DocumentManagersModel(this));
            _DocMgrs.setToolbar(new CATSimpleMenuModel(_DocMgrs, _commands));
        }

        private CATDocumentManager getDocMgr(string iName)
        {
            // Looks windows up through the session of the _DocMgrs table, so that table must be
            // attached before any lookup.
            CATSessionManager sessionManager = CATSessionManager.getSessionManager(_DocMgrs.getSession());
            return sessionManager.getCommandWindow(iName);
        }

        public virtual void onRecordMgr(CATDialog iSource, CATNotification iNotification, object iData)
        {
            // The row key is a window name, as set up by DocumentManagersModel.start.
            string key = ((CATCellActionNotification)iNotification).getSelection()._key;
            CATDocumentManager manager = getDocMgr(key);
            // Toggles recording: a recording window is detached; a non-recording one first gets an
            // activate entry with its active command's name and document (both null when there is
            // none), and is then attached to the shared record.
            if (manager.getRecordSupport() != null)
            {
                manager._internalSetRecordSupport(null);
            }
            else
            {
                CATDialog command = manager.getActiveCommand();
                string commandName = command != null ? command.getName() : null;
                string commandDocument = command != null ? CATDocumentManager.getDocument(command) : null;
                // The activate entry is written before the window is attached, so it comes ahead
                // of anything that window records.
                _record.recordActivate(manager, commandName, commandDocument);
                manager._internalSetRecordSupport(_record);
            }
        }

        public virtual void onComment(CATDialog iSource, CATNotification iNotification, object iData)
        {
            if (_record == null)
            {
                return;
            }
            _record.writeComment(_CommentArea.getText());
            _CommentArea.setText("");
        }

        public virtual void onCheck(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            if (_record == null)
            {
                return;
            }
            CATSessionManager sessionManager = CATSessionManager.getSessionManager(iDialog.getSession());
            CATDocumentManager[] windows = sessionManager.getAllCommandWindows();
            for (int i = 0; i < windows.Length; i++)
            {
                // Only windows that currently record are checked, each enclosed by comments that
                // name the window.
                if (windows[i].getRecordSupport() != null)
                {
                    _record.writeComment("Full command check of Manager " + windows[i].getName().ToString());
                    windows[i]._internalRecordState(_record, true);
                    _record.writeComment("end of check of Manager " + windows[i].getName().ToString());
                }
            }
        }

        public virtual void onStop(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            if (_record != null)
            {
                _record.close();
                _record = null;
                CATSessionManager sessionManager = CATSessionManager.getSessionManager(iDialog.getSession());
                CATDocumentManager[] windows = sessionManager.getAllCommandWindows();
                for (int i = 0; i < windows.Length; i++)
                {
                    // Every window still holding record support is detached, "STACK" included.
                    if (windows[i].getRecordSupport() != null)
                    {
                        windows[i]._internalSetRecordSupport(null);
                    }
                }
                java.lang.System.gc();
            }
            // The dialog is unstacked whether or not a record was open.
            CATDocumentManager.getDocumentManager(iDialog).unstack();
        }

        [JavaFlags(4227077), JavaThrownExceptions("1;java/lang/CloneNotSupportedException;")]
        public virtual object MemberwiseClone()
        {
            ObjectImpl.clone(this);
            return base.MemberwiseClone();
        }

        [JavaFlags(4227073)]
        public override string ToString()
        {
            return ObjectImpl.jloToString(this);
        }
    }
}
