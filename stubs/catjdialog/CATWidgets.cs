// Stands in for the dialog framework's widgets and their models; each keeps the state the front end shows.
using System;
using System.Collections.Generic;
using System.Text;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjdialog
{
    public class CATLabel : CATDialog
    {
        public CATLabel() { }
        public CATLabel(CATDialog iParent, string iName) : base(iParent, iName) { }
    }

    public class CATButton : CATDialog
    {
        public CATButton() { }
        public CATButton(CATDialog iParent, string iName) : base(iParent, iName) { }
    }

    public class CATTextField : CATDialog
    {
        private string _text = "";
        public CATTextField() { }
        public CATTextField(CATDialog iParent, string iName) : base(iParent, iName) { }
        public virtual string getText() { return _text; }
        public virtual void setText(string iText) { _text = iText ?? ""; }
        public override string getStateText() { return "[" + _text + "]"; }
    }

    public class CATWebLink : CATDialog
    {
        private string _url;
        public CATWebLink() { }
        public CATWebLink(CATDialog iParent, string iName) : base(iParent, iName) { }
        public virtual void setURL(string iURL) { _url = iURL; }
        public override string getStateText() { return _url; }
    }

    public class CATCheckBox : CATDialog
    {
        internal bool _state;
        public CATCheckBox() { }
        public CATCheckBox(CATDialog iParent, string iName) : base(iParent, iName) { }
        public virtual bool getState() { return _state; }
        public virtual void setState(bool iState) { _state = iState; }
        public override string getStateText() { return _state ? "[x]" : "[ ]"; }
    }

    public class CATRadioButton : CATCheckBox
    {
        internal CATRadioButtonGroup _group;
        public CATRadioButton() { }
        public CATRadioButton(CATDialog iParent, string iName) : base(iParent, iName) { }
        public virtual void setGroup(CATRadioButtonGroup iGroup) { _group = iGroup; iGroup._buttons.Add(this); }
        public override void setState(bool iState)
        {
            if (iState && _group != null) foreach (CATRadioButton b in _group._buttons) b._state = false;
            _state = iState;
        }
    }

    public class CATRadioButtonGroup
    {
        internal List<CATRadioButton> _buttons = new List<CATRadioButton>();
        internal string _name;   // a layout's group name
        public virtual void setSelection(CATRadioButton iButton) { iButton.setState(true); }
    }

    public class CATComboBox : CATDialog
    {
        private List<string> _items = new List<string>();
        private int _selection = -1;
        private CATITranslator _translator;
        public CATComboBox() { }
        public CATComboBox(CATDialog iParent, string iName) : base(iParent, iName) { }
        public virtual void addItem(string iItem) { _items.Add(iItem); if (_selection < 0) _selection = 0; }
        public virtual void setItems(string[] iItems) { _items = new List<string>(iItems ?? new string[0]); _selection = _items.Count > 0 ? 0 : -1; }
        public virtual void setItems(java.util.Enumeration iItems)
        {
            List<string> l = new List<string>();
            while (iItems != null && iItems.hasMoreElements()) l.Add(iItems.nextElement().ToString());
            setItems(l.ToArray());
        }
        public virtual void setItemList(string[] iItems) { setItems(iItems); }
        public virtual string[] getItems() { return _items.ToArray(); }
        public virtual void setItemTranslator(CATITranslator iTranslator) { _translator = iTranslator; }
        public virtual string getSelection() { return _selection >= 0 && _selection < _items.Count ? _items[_selection] : null; }
        public virtual int getSelectionIndex() { return _selection; }
        public virtual void setSelection(int iIndex) { _selection = iIndex; }
        public virtual void setSelection(string iItem) { _selection = _items.IndexOf(iItem); }
        public virtual string getLabel(string iItem) { return _translator == null ? iItem : _translator.translate(this, iItem); }
        public override string getStateText()
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < _items.Count; i++) b.Append(i == _selection ? "[*" : "[").Append(getLabel(_items[i])).Append("] ");
            return b.ToString().TrimEnd();
        }
    }

    public interface CATMenuModel
    {
        string getItemIcon(string iCommandID, object iContext);
        string getItemLabel(string iCommandID, object iContext);
        java.util.Enumeration getItems(string iCommandID, object iContext);
        bool isCheckBox(string iCommandID, object iContext);
        bool isChecked(string iCommandID, object iContext);
        bool isSubMenu(string iCommandID, object iContext);
    }

    /// A flat menu of command ids, labels from the dialog's catalog ("<id>.Title").
    public class CATSimpleMenuModel : CATMenuModel
    {
        private CATDialog _dialog;
        private string[] _commands;
        public CATSimpleMenuModel(CATDialog iDialog, string[] iCommands) { _dialog = iDialog; _commands = iCommands ?? new string[0]; }
        public virtual string getItemIcon(string iCommandID, object iContext) { return null; }
        public virtual string getItemLabel(string iCommandID, object iContext)
        {
            return _dialog == null ? iCommandID : _dialog.getNLS(iCommandID + ".Title", iCommandID);
        }
        public virtual java.util.Enumeration getItems(string iCommandID, object iContext)
        {
            java.util.Vector v = new java.util.Vector();
            if (iCommandID == null) foreach (string c in _commands) v.addElement(c);
            return v.elements();
        }
        public virtual bool isCheckBox(string iCommandID, object iContext) { return false; }
        public virtual bool isChecked(string iCommandID, object iContext) { return false; }
        public virtual bool isSubMenu(string iCommandID, object iContext) { return false; }
    }

    /// Rows by key; the table starts it, reads it and stops it each time it is shown or a row is picked.
    public abstract class CATKeyTableModel
    {
        public abstract int getKeyCount();
        public abstract void getKeys(int iOffset, string[] oKeys);
        public abstract string getCell(string iKey, int iColumn);
        public abstract int getColumnCount();
        public abstract string getColumnTitle(int iColumn);
        public virtual int getType(string iKey, int iColumn) { return 0; }
        public virtual bool getState(string iKey, int iColumn) { return false; }
        public virtual bool getEnable(string iKey, int iColumn) { return true; }
        public virtual string getImage(string iKey, int iColumn) { return null; }
        public virtual string getLink(string iKey, int iColumn) { return null; }
        public virtual bool isColumnSortable(int iColumn) { return false; }
        public new virtual object MemberwiseClone() { return base.MemberwiseClone(); }
        public virtual void start(CATSession iSession) { }
        public virtual void stop(CATSession iSession) { }
        public virtual void activate(CATSession iSession) { start(iSession); }
        /// Tables read the model again: it is stopped and started over, so a model that reads its rows in start shows them anew.
        public virtual void refreshContent() { CATSession s = CATSession.getCurrentSession(); stop(s); start(s); }
        public virtual string[] getAllKeys()
        {
            string[] keys = new string[Math.Max(0, getKeyCount())];
            if (keys.Length > 0) getKeys(0, keys);
            return keys;
        }
    }

    public interface CATKeyTableModelCtxMenuEx
    {
        CATMenuModel getContextualMenu(string iKey, int iColumn);
    }

    public interface CATKeyTableModelTypeExCollab
    {
        bool isALiveName(string iKey, int iColumn);
        int getRenderType(string iKey, int iColumn);
    }

    public class CATSortInfo
    {
        public bool _ascending;
    }

    public class CATTable : CATDialog
    {
        public const int __MODE_NONE = 0;
        private CATKeyTableModel _model;
        private CATMenuModel _toolbar;
        private int _mode = 2;   // 0 none (__MODE_NONE), 1 multiple (a pick toggles its row), 2 single
        private List<string> _selected = new List<string>();
        private CATCellSelection _selection;
        private CATSortInfo _sort;
        private static readonly CATNotification _toolbarNotification = new CATNotification("Command");

        public CATTable() { }
        public CATTable(CATDialog iParent, string iName) : base(iParent, iName) { }

        public virtual void setKeyModel(CATKeyTableModel iModel)
        {
            if (_model != null && _model != iModel) _model.stop(getSession());
            _model = iModel;
            if (_model != null) _model.start(getSession());
        }
        public virtual CATKeyTableModel getKeyModel() { return _model; }
        public virtual void setToolbar(CATMenuModel iToolbar) { _toolbar = iToolbar; }
        public virtual CATNotification getToolbarNotification() { return _toolbarNotification; }
        public virtual void setSelectionMode(int iMode) { _mode = iMode; }
        public virtual CATCellSelection getSelection() { return _selection; }
        public virtual void setSelection(CATCellSelection iSelection)
        {
            _selection = iSelection;
            if (iSelection == null) _selected.Clear();
        }
        public virtual string[] getSelectedKeys() { return _selected.Count == 0 ? null : _selected.ToArray(); }
        public virtual void setSelectedKeys(string[] iKeys) { _selected = new List<string>(iKeys ?? new string[0]); }
        public virtual bool isKeySelected(string iKey) { return _selected.Contains(iKey); }
        public virtual void sort(int iColumn, bool iAscending) { _sort = new CATSortInfo { _ascending = iAscending }; }
        public virtual CATSortInfo getLastSort() { return _sort; }
        public override string getStateText() { return _selected.Count == 0 ? null : "selected " + string.Join(", ", _selected); }

        /// The row of a key the user acts on: only a row shown can be picked. As for each use, the model is
        /// started before and stopped after.
        private int row(string iKey)
        {
            if (_model != null) _model.start(getSession());
            int r = _model == null ? -1 : Array.IndexOf(_model.getAllKeys(), iKey);
            if (_model != null) _model.stop(getSession());
            if (r < 0) throw new ArgumentException("No row " + iKey + " in " + _name);
            return r;
        }

        /// The user picks a cell (the row is selected if the mode allows) or clicks its check box or action
        /// (iPick false); the answer is the notification the table sends, CellSelect or CellAction, with the cell.
        internal CATNotification pick(string iKey, int iColumn, bool iPick)
        {
            _selection = new CATCellSelection(iKey, row(iKey), iColumn);
            if (iPick && _mode == 2) _selected = new List<string> { iKey };
            else if (iPick && _mode == 1 && !_selected.Remove(iKey)) _selected.Add(iKey);
            return new CATCellActionNotification(iPick ? "CellSelect" : "CellAction", _selection);
        }
        /// The user chooses a toolbar command, or with a key a command of that row's contextual menu.
        internal CATNotification command(string iCommand, string iKey)
        {
            if (iKey != null)
            {
                _selection = new CATCellSelection(iKey, row(iKey), 0);
                if (_mode != __MODE_NONE && !_selected.Contains(iKey)) _selected = new List<string> { iKey };
            }
            return new CATMenuNotification(iCommand);
        }

        public override void renderSelf(StringBuilder oText, string iIndent)
        {
            oText.Append(iIndent).Append("CATTable ").Append(_name).Append(_title == null ? "" : " \"" + _title + "\"").Append(_enabled ? "\n" : " (disabled)\n");
            if (_toolbar != null) oText.Append(iIndent).Append("  toolbar:").Append(CATHtmlServlet.menu(_toolbar)).Append('\n');
            if (_model == null) return;
            _model.start(getSession());
            int n = _model.getColumnCount();
            oText.Append(iIndent).Append("  |");
            for (int c = 0; c < n; c++) oText.Append(' ').Append(_model.getColumnTitle(c)).Append(" |");
            oText.Append('\n');
            foreach (string k in _model.getAllKeys())
            {
                oText.Append(iIndent).Append(_selected.Contains(k) ? "> " : "  ").Append(k).Append(" |");
                for (int c = 0; c < n; c++)
                {
                    int t = _model.getType(k, c);
                    if (t == 2 || t == 8) oText.Append(_model.getState(k, c) ? " [x]" : " [ ]");
                    string v = _model.getCell(k, c);
                    if (v != null) oText.Append(' ').Append(v);
                    oText.Append(" |");
                }
                oText.Append('\n');
                CATMenuModel ctx = _selected.Contains(k) && _model is CATKeyTableModelCtxMenuEx ? ((CATKeyTableModelCtxMenuEx)_model).getContextualMenu(k, 0) : null;
                if (ctx != null) oText.Append(iIndent).Append("    menu:").Append(CATHtmlServlet.menu(ctx)).Append('\n');
            }
            _model.stop(getSession());
        }
    }

    public class CATTreeNodeInfo
    {
        public bool _hasChildren;
        public string _label;
        public string _icon;
        public string[] _children;
        public CATTreeNodeInfo(bool iHasChildren, string iLabel, string iIcon) { _hasChildren = iHasChildren; _label = iLabel; _icon = iIcon; }
        public virtual void setChildrenKeys(string[] iKeys) { _children = iKeys; }
    }

    public interface CATKeyTreeModel
    {
        CATTreeNodeInfo getNodeInfo(string iKey, bool iGetChildren);
        string getRootKey();
    }

    public class CATTree : CATDialog
    {
        private CATKeyTreeModel _model;
        private bool _displayRoot = true;
        private List<string> _expanded = new List<string>();
        private string _selected;
        public CATTree() { }
        public CATTree(CATDialog iParent, string iName) : base(iParent, iName) { }
        public virtual void setKeyModel(CATKeyTreeModel iModel) { _model = iModel; }
        public virtual void setDisplayRoot(bool iDisplay) { _displayRoot = iDisplay; }
        public virtual void expandKey(string iKey) { if (!_expanded.Contains(iKey)) _expanded.Add(iKey); }
        public virtual void selectKey(string iKey) { _selected = iKey; }
        public virtual string getSelectedKey() { return _selected; }
        public virtual void unselectAll() { _selected = null; }
        public override string getStateText() { return _selected == null ? null : "selected " + _selected; }
        /// The user picks a node: it is selected and expanded. Only a node shown can be picked.
        internal void pick(string iKey)
        {
            List<string> shown = new List<string>();
            if (_model != null) node(new StringBuilder(), _model.getRootKey(), "", _displayRoot, shown);
            if (!shown.Contains(iKey)) throw new ArgumentException("No node " + iKey + " in " + _name);
            _selected = iKey;
            expandKey(iKey);
        }
        public override void renderSelf(StringBuilder oText, string iIndent)
        {
            base.renderSelf(oText, iIndent);
            if (_model != null) node(oText, _model.getRootKey(), iIndent + "  ", _displayRoot, new List<string>());
        }
        /// Renders the nodes shown and notes their keys in oShown.
        private void node(StringBuilder oText, string iKey, string iIndent, bool iShow, List<string> oShown)
        {
            CATTreeNodeInfo info = _model.getNodeInfo(iKey, true);
            if (info == null) return;
            bool open = _expanded.Contains(iKey) || !iShow;
            if (iShow) oShown.Add(iKey);
            if (iShow) oText.Append(iIndent).Append(iKey == _selected ? "> " : "  ").Append(open && info._hasChildren ? "- " : info._hasChildren ? "+ " : "  ")
                    .Append(info._icon == null ? "" : "[" + info._icon + "] ").Append(info._label).Append(" (").Append(iKey).Append(")\n");
            if (open && info._children != null) foreach (string c in info._children) node(oText, c, iShow ? iIndent + "  " : iIndent, true, oShown);
        }
    }

    /// Pages are child frames; the position is the current page's name.
    public class CATWizard : CATDialog
    {
        internal int _position;
        public CATWizard() { }
        public CATWizard(CATDialog iParent, string iName) : base(iParent, iName) { }
        public override string getStateText() { return "page " + getPosition(); }
        public virtual string getPosition() { return _children.Count == 0 ? null : _children[_position]._name; }
        public virtual void moveNext() { if (_position < _children.Count - 1) show(_position + 1); }
        public virtual void movePrevious() { if (_position > 0) show(_position - 1); }
        internal void show(int iPosition)
        {
            _position = iPosition;
            for (int i = 0; i < _children.Count; i++) _children[i]._visible = i == iPosition;
        }
    }

    public class CATDialogError : java.lang.Exception
    {
        private string _class;
        private string _details;
        public CATDialogError(string iClass, string iDetails) : base(iDetails) { _class = iClass; _details = iDetails; }
        public virtual string getMessageClass() { return _class; }
        public virtual string getMessageDetails() { return _details; }
    }
}
