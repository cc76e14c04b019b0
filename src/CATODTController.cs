/*
 * Controls a recording dialog attached to one command window. A one-column table lists dialog
 * command names found under the install path, and the handlers activate the chosen command, write
 * comments or a full state check into the record, and stop recording. onCreate finds the command
 * window named by the dialog's document, takes its record support and registers onNewWindow so
 * windows opened later write to the same record. onCommand, onComment and onCheck return early
 * when onCreate found no window, because _recordRoot then stays null. onStop closes the record,
 * detaches it from all command windows and unstacks the dialog.
 */
using com.quavanex.catjdialog;
using com.ms.vjsharp.cor;
using com.ms.vjsharp.lang;
using System.ComponentModel;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjsystem.catjsyadmin
{
    public class CATODTController
    {
        /// <summary>
        /// Key model whose only column shows the key itself, a command file name; each count or
        /// fetch rescans the install path, so the keys match only while that folder does not change
        /// between getKeyCount and getKeys.
        /// </summary>
        [InnerAttribute, JavaFlags(34)]
        private class CommandTableModel : CATKeyTableModel
        {
            /// <summary>
            /// Set by start; getKeyCount and getKeys read the install path through it, so start
            /// must have run before either is called.
            /// </summary>
            private CATSession _session;
            [JavaFlags(32770), EditorBrowsable(EditorBrowsableState.Never)]
            private CATODTController _controller;
            public override string getCell(string iKey, int iColumn)
            {
                return iKey;
            }

            public override int getColumnCount()
            {
                return 1;
            }

            public override string getColumnTitle(int iColumn)
            {
                return "Command Name";
            }

            public override int getKeyCount()
            {
                // A null default is passed to searchFileNames when CATInstallPath is unset.
                string[] commandFiles = CATUtilities.searchFileNames(_session.getEnv().getValue("CATInstallPath", null), "resources/dialog", ".XMLDlg");
                return commandFiles.Length;
            }

            public override void getKeys(int iOffset, string[] oKeys)
            {
                string[] commandFiles = CATUtilities.searchFileNames(_session.getEnv().getValue("CATInstallPath", null), "resources/dialog", ".XMLDlg");
                // Copies exactly oKeys.Length names starting at iOffset; the caller must keep
                // iOffset + oKeys.Length within the count from getKeyCount.
                java.lang.System.arraycopy(commandFiles, iOffset, oKeys, 0, oKeys.Length);
            }

            public override void start(CATSession iSession)
            {
                _session = iSession;
            }

            public override void stop(CATSession iSession)
            {
            }

            [JavaFlags(2)]
            public CommandTableModel(CATODTController iController)
            {
                _controller = iController;
                if (iController == null)
                {
                    ObjectImpl.getClass(iController);
                }
            }

            [JavaFlags(4227077), JavaThrownExceptions("1;java/lang/CloneNotSupportedException;")]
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
        public CATTable _Commands;
        public CATTextField _CommentArea;
        /// <summary>
        /// Record support taken from the window in onCreate; onNewWindow hands it to new windows,
        /// and onStop closes it and sets it to null.
        /// </summary>
        private CATRecord _record;
        /// <summary>
        /// Command window named by this dialog's document; null when there is no document or no
        /// such window.
        /// </summary>
        private CATDocumentManager _recordRoot;
        public CATODTController()
        {
        }

        public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // The model is set before the early returns, so the command list appears even when no
            // window is being recorded.
            _Commands.setKeyModel(new CATODTController.CommandTableModel(this));
            string document = CATDocumentManager.getDocument(iDialog);
            if (document == null || StringImpl.length(document) == 0)
            {
                return;
            }
            CATSessionManager sessionManager = CATSessionManager.getSessionManager(iDialog.getSession());
            _recordRoot = sessionManager.getCommandWindow(document);
            if (_recordRoot == null)
            {
                return;
            }
            _record = _recordRoot.getRecordSupport();
            // The record is told about the new session manager before the new-window callback is
            // registered.
            _record.recordNewSessionManager();
            // The callback is bound by method name, so onNewWindow must keep that name.
            sessionManager.addCallback(sessionManager.getNewWindowNotification(), this, "onNewWindow", null);
        }

        public virtual void onNewWindow(CATDialog iSource, CATNotification iNotification, object iData)
        {
            CATDocumentManager window = ((CATSessionManager.CATNewWindowNotification)iNotification).getWindow();
            // Each new window gets the same record; after onStop has set _record to null, new
            // windows receive null instead.
            window._internalSetRecordSupport(_record);
        }

        public virtual void onCommand(CATDialog iSource, CATNotification iNotification, object iData)
        {
            if (_recordRoot == null)
            {
                return;
            }
            if (_Commands != null)
            {
                // Activates the selected row's key in the recorded window, with an empty string as
                // the third argument.
                _recordRoot._internalDoActivate(true, _Commands.getSelection()._key, "");
            }
        }

        public virtual void onComment(CATDialog iSource, CATNotification iNotification, object iData)
        {
            if (_recordRoot == null)
            {
                return;
            }
            _record.writeComment(_CommentArea.getText());
            // Clearing the field after writing keeps the same text from being written again on the
            // next call.
            _CommentArea.setText("");
        }

        public virtual void onCheck(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            if (_recordRoot == null || _record == null)
            {
                return;
            }
            // The recorded state is enclosed by two fixed comments so the check can be found in
            // the record.
            _record.writeComment("Full command check");
            _recordRoot._internalRecordState(_record, true);
            _record.writeComment("end of check");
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
                    // Detaches the record from every command window, including ones that never
                    // received it.
                    windows[i]._internalSetRecordSupport(null);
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
