// Stands in for the dialog framework's command windows (document manager, session manager),
// option panels and callback journal.
using System;
using System.Collections.Generic;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;
using CATSetting = com.quavanex.catjsystem.catjsysetting.CATSetting;

namespace com.quavanex.catjdialog
{
    /// One command window: a stack of commands, each with its document; message boxes are kept for the front end.
    public class CATDocumentManager : CATDialog
    {
        internal CATSession _session;
        private CATRecord _record;
        internal List<string> _messages = new List<string>();

        public CATDocumentManager(CATSession iSession, string iName) : base(null, iName) { _session = iSession; }

        public static CATDocumentManager getDocumentManager(CATDialog iDialog)
        {
            for (CATDialog d = iDialog; d != null; d = d._parent) if (d is CATDocumentManager) return (CATDocumentManager)d;
            return null;
        }

        /// The document the command holding this dialog was opened with.
        public static string getDocument(CATDialog iDialog)
        {
            for (CATDialog d = iDialog; d != null; d = d._parent)
                if (d._parent is CATDocumentManager) return d._document;
            return null;
        }

        /// Replaces every command of the window by this one.
        public virtual void activate(string iCommand, string iDocument)
        {
            while (_children.Count > 0) unstack();
            stack(iCommand, iDocument);
        }

        /// Opens the command on top of the current one, which is hidden until this one is unstacked.
        public virtual void stack(string iCommand, string iDocument)
        {
            foreach (CATDialog c in _children) c._visible = false;
            // While the event log is active, the host notes each command it opens.
            com.quavanex.catjsystem.catjsyeventlog.CATEventManager.logEvent(getSession(), "Command", com.quavanex.catjsystem.catjsyeventlog.CATEventThematics.__SEVERITY_INFO, "open " + iCommand);
            CATDialog command = CATLayout.load(iCommand, null, this);
            command._document = iDocument;
            CATLayout.sendToAll(command, new CATNotification("Create"));
            // A command may close itself while it is created (a refused panel): it hears no more.
            if (_children.Contains(command)) CATLayout.sendToAll(command, new CATNotification("DocumentChanged"));
        }

        public virtual void unstack()
        {
            if (_children.Count == 0) return;
            _children.RemoveAt(_children.Count - 1);
            // The closed command still knows its window: a panel that closes itself can then show a box there.
            if (_children.Count > 0) _children[_children.Count - 1]._visible = true;
        }

        public virtual CATDialog getActiveCommand() { return _children.Count == 0 ? null : _children[_children.Count - 1]; }

        public virtual java.util.Enumeration getChildren()
        {
            java.util.Vector v = new java.util.Vector();
            foreach (CATDialog c in _children) v.addElement(c);
            return v.elements();
        }

        /// Style 0 information, 1 warning, 2 error.
        public virtual void MessageBox(string iTitle, string iText, int iStyle)
        {
            _messages.Add((iStyle == 2 ? "ERROR" : iStyle == 1 ? "WARNING" : "INFO") + ": " + iTitle + ": " + iText);
        }

        public virtual CATRecord getRecordSupport() { return _record; }
        public virtual void _internalSetRecordSupport(CATRecord iRecord) { _record = iRecord; }

        public virtual void _internalDoActivate(bool iStack, string iCommand, string iDocument)
        {
            if (_record != null) _record.recordActivate(this, iCommand, iDocument);
            if (iStack) stack(iCommand, iDocument); else activate(iCommand, iDocument);
        }
    }

    /// The command windows of one session, by name; listeners hear of each new window.
    public class CATSessionManager : CATCallbackSource
    {
        public class CATNewWindowNotification : CATNotification
        {
            private CATDocumentManager _window;
            public CATNewWindowNotification(CATDocumentManager iWindow) : base("NewWindow") { _window = iWindow; }
            public virtual CATDocumentManager getWindow() { return _window; }
        }

        private static Dictionary<object, CATSessionManager> _managers = new Dictionary<object, CATSessionManager>();
        private CATSession _session;
        private List<CATDocumentManager> _windows = new List<CATDocumentManager>();
        private int _count;
        private static readonly CATNotification _newWindow = new CATNotification("NewWindow");

        private CATSessionManager(CATSession iSession) { _session = iSession; }

        public static CATSessionManager getSessionManager(CATSession iSession)
        {
            lock (_managers)
            {
                object key = (object)iSession ?? typeof(CATSessionManager);
                CATSessionManager m;
                if (!_managers.TryGetValue(key, out m)) _managers[key] = m = new CATSessionManager(iSession);
                return m;
            }
        }

        public virtual CATNotification getNewWindowNotification() { return _newWindow; }

        /// A window named iName (a new name when null); iNotify tells the listeners.
        public virtual CATDocumentManager newCommandWindow(string iName, bool iNotify)
        {
            if (iName == null) { do iName = "Window" + (++_count); while (getCommandWindow(iName) != null); }
            CATDocumentManager w = getCommandWindow(iName);
            if (w != null) return w;
            w = new CATDocumentManager(_session, iName);
            _windows.Add(w);
            if (iNotify) sendNotification(new CATNewWindowNotification(w));
            return w;
        }

        public virtual CATDocumentManager getCommandWindow(string iName) { return _windows.Find(w => w._name == iName); }
        public virtual CATDocumentManager[] getAllCommandWindows() { return _windows.ToArray(); }
    }

    /// A panel of the options container: its setting, its repositories and the container's submit notifications.
    public class CATOptionPanel : CATDialog
    {
        private CATSetting _setting;
        private java.util.Hashtable _repositories = new java.util.Hashtable();
        private CATCallbackSource _container;
        private CATNotification _before, _after;
        private static readonly CATNotification _flushChanges = new CATNotification("FlushChanges");

        public CATOptionPanel() { }
        public CATOptionPanel(CATDialog iParent, string iName) : base(iParent, iName) { }

        /// The options container hands its setting, repository table and submit notifications to the panel.
        public virtual void setContainer(CATSetting iSetting, java.util.Hashtable iRepositories, CATCallbackSource iContainer, CATNotification iBefore, CATNotification iAfter)
        {
            _setting = iSetting;
            if (iRepositories != null) _repositories = iRepositories;
            _container = iContainer;
            _before = iBefore;
            _after = iAfter;
        }

        /// Outside a container the panel works on the session's own setting.
        public virtual CATSetting getSetting()
        {
            if (_setting == null)
                try { _setting = new CATSetting(getSession().getEnv(), true); } catch (Exception) { }
            return _setting;
        }
        public virtual CATOptionRepository getOptionRepository(string iName) { return (CATOptionRepository)_repositories.get(iName); }
        public virtual void setOptionRepository(string iName, CATOptionRepository iRepository) { _repositories.put(iName, iRepository); }
        public virtual CATNotification getFlushChangesNotification() { return _flushChanges; }
        public virtual void registerToBeforeSubmit(string iID, object iTarget, string iMethod, object iData)
        {
            if (_container != null) _container.addCallback(_before, iTarget, iMethod, iData);
        }
        public virtual void registerToAfterSubmit(string iID, object iTarget, string iMethod, object iData)
        {
            if (_container != null) _container.addCallback(_after, iTarget, iMethod, iData);
        }
        public virtual void requestDestruction()
        {
            if (_parent != null) _parent._children.Remove(this);
            _parent = null;
        }
    }

    /// While active, counts and times each callback the engine runs, per class and method.
    public class CATCallbackJournal
    {
        private static bool _active;
        private static Dictionary<string, Dictionary<string, long[]>> _journal = new Dictionary<string, Dictionary<string, long[]>>();

        public static void setActive(bool iActive) { _active = iActive; }

        public static java.util.Enumeration getClasses()
        {
            java.util.Vector v = new java.util.Vector();
            lock (_journal) foreach (string c in _journal.Keys) v.addElement(c);
            return v.elements();
        }
        public static java.util.Enumeration getMethods(string iClass)
        {
            java.util.Vector v = new java.util.Vector();
            lock (_journal) if (_journal.ContainsKey(iClass)) foreach (string m in _journal[iClass].Keys) v.addElement(m);
            return v.elements();
        }
        private static long total(string iClass, string iMethod, int i)
        {
            long t = 0;
            lock (_journal)
                if (_journal.ContainsKey(iClass))
                    foreach (KeyValuePair<string, long[]> e in _journal[iClass]) if (iMethod == null || e.Key == iMethod) t += e.Value[i];
            return t;
        }
        public static long getTotalCount(string iClass) { return total(iClass, null, 0); }
        public static long getTotalCount(string iClass, string iMethod) { return total(iClass, iMethod, 0); }
        /// Milliseconds.
        public static long getTotalTime(string iClass) { return total(iClass, null, 1); }
        public static long getTotalTime(string iClass, string iMethod) { return total(iClass, iMethod, 1); }

        /// Runs the callback method (CATDialog, CATNotification, Object) of the target by reflection.
        public static void call(object iTarget, string iMethod, CATDialog iSource, CATNotification iNotification, object iData)
        {
            if (iTarget == null) return;
            System.Reflection.MethodInfo m = iTarget.GetType().GetMethod(iMethod, new Type[] { typeof(CATDialog), typeof(CATNotification), typeof(object) });
            if (m == null) throw new MissingMethodException(iTarget.GetType().FullName, iMethod);
            System.Diagnostics.Stopwatch w = System.Diagnostics.Stopwatch.StartNew();
            try { m.Invoke(iTarget, new object[] { iSource, iNotification, iData }); }
            catch (System.Reflection.TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                // While the event log is active, the host notes each callback it runs.
                if (iSource != null) com.quavanex.catjsystem.catjsyeventlog.CATEventManager.logEvent(iSource.getSession(), "Callback", com.quavanex.catjsystem.catjsyeventlog.CATEventThematics.__SEVERITY_INFO, iTarget.GetType().FullName + "." + iMethod);
                if (_active)
                    lock (_journal)
                    {
                        string c = iTarget.GetType().FullName;
                        if (!_journal.ContainsKey(c)) _journal[c] = new Dictionary<string, long[]>();
                        if (!_journal[c].ContainsKey(iMethod)) _journal[c][iMethod] = new long[2];
                        _journal[c][iMethod][0]++;
                        _journal[c][iMethod][1] += w.ElapsedMilliseconds;
                    }
            }
        }
    }
}
