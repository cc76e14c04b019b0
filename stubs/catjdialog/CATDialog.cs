// Stands in for the dialog framework's widget tree: dialogs, notifications, callbacks by reflection.
using System;
using System.Collections.Generic;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjdialog
{
    public class CATNotification
    {
        internal string _name;
        public CATNotification() { }
        public CATNotification(string iName) { _name = iName; }
    }

    public class CATMenuNotification : CATNotification
    {
        private string _command;
        public CATMenuNotification(string iCommand) : base("Command") { _command = iCommand; }
        public virtual string getCommand() { return _command; }
    }

    public class CATCellSelection
    {
        public string _key;
        public int _row;
        public int _column;
        public CATCellSelection(string iKey, int iRow, int iColumn) { _key = iKey; _row = iRow; _column = iColumn; }
    }

    public class CATCellActionNotification : CATNotification
    {
        private CATCellSelection _selection;
        public CATCellActionNotification(string iName, CATCellSelection iSelection) : base(iName) { _selection = iSelection; }
        public virtual CATCellSelection getSelection() { return _selection; }
    }

    /// Holds callbacks (notification, target, method, data) and runs them by reflection.
    public class CATCallbackSource
    {
        private List<object[]> _callbacks = new List<object[]>();

        public virtual void addCallback(CATNotification iNotification, object iTarget, string iMethod, object iData)
        {
            if (iNotification != null) _callbacks.Add(new object[] { iNotification, iTarget, iMethod, iData });
        }

        /// Runs every callback bound to a matching notification (the same object or the same name), with this object as the source.
        public virtual void sendNotification(CATNotification iNotification)
        {
            if (iNotification == null) return;
            foreach (object[] c in _callbacks.ToArray())
            {
                CATNotification n = (CATNotification)c[0];
                if (n == iNotification || (n._name != null && n._name == iNotification._name))
                    CATCallbackJournal.call(c[1], (string)c[2], this as CATDialog, iNotification, c[3]);
            }
        }

        public virtual bool hasCallback(string iNotification)
        {
            return _callbacks.Exists(c => ((CATNotification)c[0])._name == iNotification);
        }
    }

    public class CATDialog : CATCallbackSource
    {
        internal CATDialog _parent;
        internal string _name;
        internal List<CATDialog> _children = new List<CATDialog>();
        internal bool _visible = true;
        internal bool _enabled = true;
        internal string _title;
        internal string _catalog;   // message catalog (layout name) for getNLS
        internal string _document;  // a command's: the document it was opened with

        public CATDialog() { }
        public CATDialog(CATDialog iParent, string iName) { attach(iParent, iName); }

        internal void attach(CATDialog iParent, string iName)
        {
            _name = iName;
            _parent = iParent;
            if (iParent != null) iParent._children.Add(this);
        }

        public virtual string getName() { return _name; }
        public virtual CATDialog getParent() { return _parent; }
        public virtual CATDialog getChild(string iName) { return _children.Find(c => c._name == iName); }
        /// Finds a descendant by name (or by a path of names separated by '/'), depth first.
        public virtual CATDialog findChild(string iPath)
        {
            if (iPath.IndexOf('/') > 0)
            {
                CATDialog d = this;
                foreach (string p in iPath.Split('/')) { d = d == null ? null : d.findChild(p); }
                return d;
            }
            CATDialog f = getChild(iPath);
            for (int i = 0; f == null && i < _children.Count; i++) f = _children[i].findChild(iPath);
            return f;
        }

        public virtual CATSession getSession()
        {
            for (CATDialog d = this; d != null; d = d._parent)
                if (d is CATDocumentManager && ((CATDocumentManager)d)._session != null) return ((CATDocumentManager)d)._session;
            return CATSession.getCurrentSession();
        }

        public virtual void setVisibility(bool iVisible) { _visible = iVisible; }
        public virtual bool isDisplayed() { return _visible && (_parent == null || _parent.isDisplayed()); }
        public virtual void setEnable(bool iEnable) { _enabled = iEnable; }
        public virtual bool getEnable() { return _enabled; }
        public virtual void setTitle(string iTitle) { _title = iTitle; }
        public virtual string getTitle() { return _title; }

        /// Looks up "<name>.<key>" then "<key>" in the message catalog of the enclosing layout.
        public virtual string getNLS(string iKey, string iDefault)
        {
            string cat = null;
            for (CATDialog d = this; d != null && cat == null; d = d._parent) cat = d._catalog;
            if (cat == null) return iDefault;
            try
            {
                CATSession s = getSession();
                com.quavanex.catjsystem.CATMessageCatalog mc = s == null ? null : s.getMessageCatalog();
                if (mc == null) return iDefault;
                return (_name == null ? null : mc.get(cat, _name + "." + iKey)) ?? mc.get(cat, iKey) ?? iDefault;
            }
            catch (Exception) { return iDefault; }
        }

        /// Writes the state of every widget of this dialog into the record.
        public virtual void _internalRecordState(CATRecord iRecord, bool iFull)
        {
            if (iRecord == null || !(iFull || isDisplayed())) return;
            string state = getStateText();
            if (state != null) iRecord.recordState(this, state);
            foreach (CATDialog c in _children.ToArray()) c._internalRecordState(iRecord, iFull);
        }

        /// What the widget holds, in one line (null for plain containers).
        public virtual string getStateText() { return null; }

        /// What the front end shows of this widget, one line (tables add their rows).
        public virtual void renderSelf(System.Text.StringBuilder oText, string iIndent)
        {
            oText.Append(iIndent).Append(GetType().Name).Append(' ').Append(_name);
            if (_title != null) oText.Append(" \"").Append(_title).Append('"');
            string state = getStateText();
            if (state != null) oText.Append(" = ").Append(state);
            if (!_enabled) oText.Append(" (disabled)");
            oText.Append('\n');
        }
    }

    /// A project dialog with its own layout; its widgets fill its `_<Name>` fields.
    public class CATUserDialog : CATDialog
    {
        public CATUserDialog() { }
        public CATUserDialog(CATDialog iParent, string iName, string iLayout) : base(iParent, iName)
        {
            CATLayout.load(iLayout, this, null);
        }
    }

    public class CATDialogBox : CATDialog
    {
        public CATDialogBox() { }
        public CATDialogBox(CATDialog iParent, string iName) : base(iParent, iName) { }
        internal string _okTitle = "OK", _cancelTitle = "Cancel";
        internal bool _ok = true, _cancel = true, _apply = true;
        public virtual void setOKTitle(string iTitle) { _okTitle = iTitle; }
        public virtual void setCANCELTitle(string iTitle) { _cancelTitle = iTitle; }
        public virtual void setOKEnable(bool iEnable) { _ok = iEnable; }
        public virtual void setCANCELEnable(bool iEnable) { _cancel = iEnable; }
        public virtual void setAPPLYEnable(bool iEnable) { _apply = iEnable; }
        /// The front end's button style: nothing here shows it.
        public virtual void setStyle(int iStyle) { }
        /// The box's buttons that the layout binds (OK, Cancel, Apply), with their titles.
        public override string getStateText()
        {
            string b = button("OK", _okTitle, _ok) + button("Cancel", _cancelTitle, _cancel) + button("Apply", "Apply", _apply);
            return b.Length == 0 ? null : b.Substring(1);
        }
        private string button(string iNotification, string iTitle, bool iEnabled)
        {
            return hasCallback(iNotification) ? " [" + iTitle + (iEnabled ? "]" : " (disabled)]") : "";
        }
    }

    public class CATDialogFrame : CATDialog
    {
        public CATDialogFrame() { }
        public CATDialogFrame(CATDialog iParent, string iName) : base(iParent, iName) { }
    }

    public class CATFrame : CATDialog
    {
        public CATFrame() { }
        public CATFrame(CATDialog iParent, string iName) : base(iParent, iName) { }
    }

    public class CATWebPartFrame : CATFrame
    {
        public CATWebPartFrame() { }
        public CATWebPartFrame(CATDialog iParent, string iName) : base(iParent, iName) { }
    }

    /// The front end shows a message box; here it is recorded in the command window.
    public class CATMessageBox : CATDialog
    {
        public CATMessageBox(CATDialog iParent, string iText)
        {
            CATDocumentManager dm = CATDocumentManager.getDocumentManager(iParent);
            if (dm != null) dm.MessageBox("", iText, 0);
        }
    }

    public interface CATITranslator
    {
        string translate(CATDialog iDialog, string iTag);
    }
}
