// Stands in for the dialog framework's `html` servlet (its front end): performs one user action on
// a named command window (path info "/<window>") and answers a plain text rendering of the window.
// Parameters: do=open|stack|unstack|type|enter|click|pick|tick|menu|select|show, w=widget name or
// path, v=value, k=row key, c=column, cmd=command, doc=document.
using System;
using System.Text;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;
using CATServletRequest = com.quavanex.catjsystem.CATServletRequest;

namespace com.quavanex.catjdialog
{
    public class CATHtmlServlet : com.quavanex.catjsystem.CATServletManager.CATIServlet
    {
        public virtual string getName() { return "html"; }

        public virtual void service(CATSession iSession, string iPathInfo, CATServletRequest iRequest)
        {
            string name = (iPathInfo ?? "").Trim('/');
            if (name.Length == 0) name = "Main";
            CATDocumentManager dm = CATSessionManager.getSessionManager(iSession).newCommandWindow(name, true);
            string error = null;
            try { perform(dm, iRequest); }
            catch (Exception e)
            {
                iRequest.sendError(e is ArgumentException ? 404 : 500);
                error = "Error: " + (e is ArgumentException ? e.Message : e.ToString() + "\n" + e.StackTrace);
            }
            java.io.PrintWriter w = iRequest.getWriter();
            w.print(render(dm));
            if (error != null) w.println(error);
            w.flush();
        }

        private static void perform(CATDocumentManager iWindow, CATServletRequest iRequest)
        {
            string act = iRequest.getParameter("do") ?? "show";
            string v = iRequest.getParameter("v"), k = iRequest.getParameter("k"), cmd = iRequest.getParameter("cmd");
            string cs = iRequest.getParameter("c");
            int col = cs == null ? 0 : int.Parse(cs);
            CATRecord rec = iWindow.getRecordSupport();
            if (act == "show") return;
            if (act == "open" || act == "stack") { iWindow._internalDoActivate(act == "stack", cmd, iRequest.getParameter("doc")); return; }
            if (act == "unstack") { if (rec != null) rec.recordUnstack(iWindow); iWindow.unstack(); return; }
            CATDialog top = iWindow.getActiveCommand();
            if (top == null) throw new ArgumentException("No command in window " + iWindow.getName());
            string wn = iRequest.getParameter("w");
            CATDialog w = wn == null ? null : top.findChild(wn);
            if (w == null && act == "click")
            {
                // A button of the dialog itself (OK, Cancel, wizard Next...): sent to whoever binds it.
                CATDialogBox box = top as CATDialogBox;
                if (box != null)
                {
                    // The box's own buttons, by name or by their current title.
                    if (wn == box._okTitle || wn == "OK") { wn = "OK"; if (!box._ok) throw new ArgumentException("OK is disabled"); }
                    else if (wn == box._cancelTitle || wn == "Cancel") { wn = "Cancel"; if (!box._cancel) throw new ArgumentException("Cancel is disabled"); }
                    else if (wn == "Apply" && !box._apply) throw new ArgumentException("Apply is disabled");
                }
                if (!sendBound(top, wn)) throw new ArgumentException("Nothing named " + wn);
                if (rec != null) rec.recordEvent(top, wn, null);
                return;
            }
            if (w == null) throw new ArgumentException("No widget named " + wn);
            if (!w.isDisplayed() || !w.getEnable()) throw new ArgumentException("Widget " + wn + " is hidden or disabled");
            if ((act == "pick" || act == "select") && w is CATCheckBox) act = "tick";
            string notif = null;   // the notification the widget sends (tables and menus make their own)
            CATNotification n = null;
            switch (act)
            {
                case "type": ((CATTextField)w).setText(v); break;
                case "enter": notif = "Activate"; break;
                case "click":
                case "tick":
                    if (w is CATTable) { n = ((CATTable)w).pick(k, col, false); v = k + "|" + col; }
                    else if (w is CATRadioButton) { ((CATRadioButton)w).setState(true); notif = "Select"; }
                    else if (w is CATCheckBox) { ((CATCheckBox)w).setState(!((CATCheckBox)w).getState()); notif = "StateChange"; }
                    else notif = "Activate";
                    break;
                case "pick":
                case "select":
                    if (w is CATTable) { n = ((CATTable)w).pick(k, col, true); v = k + "|" + col; }
                    else if (w is CATTree) { ((CATTree)w).pick(k); notif = "Select"; v = k; }
                    else if (w is CATComboBox)
                    {
                        CATComboBox cb = (CATComboBox)w;
                        int was = cb.getSelectionIndex();
                        cb.setSelection(v);
                        if (cb.getSelectionIndex() < 0) { string[] items = cb.getItems(); for (int i = 0; i < items.Length; i++) if (cb.getLabel(items[i]) == v) cb.setSelection(i); }
                        // A refused select changes nothing: the combo keeps its selection.
                        if (cb.getSelectionIndex() < 0) { cb.setSelection(was); throw new ArgumentException("No item " + v + " in " + wn); }
                        notif = "Select";
                    }
                    else throw new ArgumentException(wn + " has nothing to pick");
                    break;
                case "menu": n = ((CATTable)w).command(cmd, k); v = cmd + (k == null ? "" : "|" + k); break;
                default: throw new ArgumentException("Unknown action " + act);
            }
            if (n == null && notif != null) n = new CATNotification(notif);
            if (rec != null) rec.recordEvent(w, n == null ? "Text" : n._name, v);
            w.sendNotification(n);
        }

        private static bool sendBound(CATDialog iDialog, string iNotification)
        {
            bool sent = false;
            foreach (CATDialog c in iDialog._children.ToArray()) sent |= c.isDisplayed() && sendBound(c, iNotification);
            if (iDialog.hasCallback(iNotification)) { iDialog.sendNotification(new CATNotification(iNotification)); sent = true; }
            return sent;
        }

        /// The window as text: its command, widgets shown, then the message boxes not yet shown.
        private static string render(CATDocumentManager iWindow)
        {
            StringBuilder b = new StringBuilder();
            CATDialog top = iWindow.getActiveCommand();
            b.Append("== window ").Append(iWindow.getName()).Append(": ")
                .Append(top == null ? "(empty)" : top.getName() + " [" + CATDocumentManager.getDocument(top) + "]").Append('\n');
            if (top != null) renderTree(b, top, "");
            foreach (string m in iWindow._messages) b.Append("MessageBox ").Append(m).Append('\n');
            iWindow._messages.Clear();
            return b.ToString();
        }

        private static void renderTree(StringBuilder b, CATDialog d, string indent)
        {
            if (!d._visible) return;
            d.renderSelf(b, indent);
            foreach (CATDialog c in d._children) renderTree(b, c, indent + "  ");
        }

        /// The commands of a menu as " [id] [submenu: [id] [id]]".
        public static string menu(CATMenuModel iMenu) { return menu(iMenu, null); }

        private static string menu(CATMenuModel iMenu, string iSub)
        {
            StringBuilder b = new StringBuilder();
            java.util.Enumeration e = iMenu.getItems(iSub, null);
            while (e != null && e.hasMoreElements())
            {
                string id = (string)e.nextElement();
                if (id == "$$$separator$$$") b.Append(" |");
                else if (iMenu.isSubMenu(id, null)) b.Append(" [").Append(id).Append(':').Append(menu(iMenu, id)).Append(']');
                else b.Append(" [").Append(id).Append(iMenu.isCheckBox(id, null) ? (iMenu.isChecked(id, null) ? " x" : " o") : "").Append(']');
            }
            return b.ToString();
        }

        /// One console line ("click Set", "pick Content KEY", ...) as request parameters, for /html/<window>.
        public static java.util.Hashtable parse(string iLine)
        {
            java.util.Hashtable p = new java.util.Hashtable();
            string[] t = iLine.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (t.Length == 0) return p;
            string act = t[0], rest = t.Length > 2 ? t[2] : null;
            p.put("do", act);
            if (t.Length > 1) p.put(act == "open" || act == "stack" ? "cmd" : "w", t[1]);
            switch (act)
            {
                case "open":
                case "stack":
                    if (rest != null) p.put("doc", rest);
                    break;
                case "type":
                    p.put("v", rest ?? "");
                    break;
                case "select":
                    if (rest != null) { p.put("v", rest); p.put("k", rest); }
                    break;
                case "pick":
                case "tick":
                case "click":
                    if (rest != null)
                    {
                        // "KEY [COL]": a last word that is a number is the column.
                        int sp = rest.LastIndexOf(' ');
                        int c;
                        if (sp > 0 && int.TryParse(rest.Substring(sp + 1), out c)) { p.put("k", rest.Substring(0, sp)); p.put("c", c.ToString()); }
                        else p.put("k", rest);
                        p.put("v", rest);
                    }
                    break;
                case "menu":
                    if (rest != null)
                    {
                        // "CMD [KEY]", or "\"CMD WITH SPACES\" [KEY]".
                        bool q = rest.StartsWith("\"");
                        int sp = q ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
                        p.put("cmd", sp < 0 ? rest.Trim('"') : rest.Substring(q ? 1 : 0, sp - (q ? 1 : 0)));
                        string key = sp < 0 ? "" : rest.Substring(sp + 1).Trim();
                        if (key.Length > 0) p.put("k", key);
                    }
                    break;
            }
            return p;
        }
    }
}
