// Stands in for the dialog framework's layout loader: reads resources/dialog/<Name>.XMLDlg under
// each entry of CATInstallPath, creates the dialog, its controller and widgets, fills the
// controller's public `_<Name>` fields and binds notifications to controller methods by name.
// Reserved attributes: Name, Controller, Title, Text, Visible, Enabled, Items (combo items a|b|c),
// Group (radio buttons of one parent with the same Group exclude each other).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace com.quavanex.catjdialog
{
    public class CATLayout
    {
        /// The layout file of a command, or null.
        public static string find(string iName)
        {
            com.quavanex.catjsystem.catjsyprocess.CATSession s = com.quavanex.catjsystem.catjsyprocess.CATSession.getCurrentSession();
            string path = s == null ? null : s.getEnv().getValue("CATInstallPath", null);
            if (path == null) return null;
            foreach (string entry in path.Split(java.io.File.pathSeparatorChar))
            {
                if (entry.Length == 0) continue;
                string f = System.IO.Path.Combine(entry, "resources", "dialog", iName + ".XMLDlg");
                if (System.IO.File.Exists(f)) return f;
            }
            return null;
        }

        /// Loads the layout: into iOwner (a user dialog loading its own layout), else as a new command under iParent.
        public static CATDialog load(string iLayout, CATUserDialog iOwner, CATDialog iParent)
        {
            string file = find(iLayout);
            if (file == null) throw new java.lang.RuntimeException("Layout not found: " + iLayout + ".XMLDlg");
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlElement root = doc.DocumentElement;
            string ctrlName = root.GetAttribute("Controller");
            Type ct = ctrlName.Length == 0 ? null : findType(ctrlName);
            if (ctrlName.Length > 0 && ct == null) throw new java.lang.RuntimeException("Controller class not found: " + ctrlName);
            CATDialog top;
            object controller;
            if (iOwner != null)
            {
                top = iOwner;
                controller = ct == null || ct.IsInstanceOfType(iOwner) ? iOwner : Activator.CreateInstance(ct);
            }
            else if (ct != null && typeof(CATUserDialog).IsAssignableFrom(ct) && ct.GetConstructor(new Type[] { typeof(CATDialog), typeof(string) }) != null)
            {
                // The controller is a dialog that loads its own layout: it is the command.
                CATDialog d = (CATDialog)Activator.CreateInstance(ct, new object[] { iParent, iLayout });
                // A dialog whose constructor neither attaches nor loads (the quickbar wizard): the engine does both.
                if (d._parent == null && iParent != null) { d.attach(iParent, iLayout); load(iLayout, (CATUserDialog)d, null); }
                return d;
            }
            else
            {
                top = create(root.Name, iParent, iLayout);
                controller = ct == null ? top : Activator.CreateInstance(ct);
            }
            top._catalog = iLayout;
            setup(root, top, controller, iOwner);
            build(root, top, controller, iOwner);
            return top;
        }

        private static void build(XmlElement iElement, CATDialog iParent, object iController, object iOwner)
        {
            foreach (XmlNode n in iElement.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e == null) continue;
                string name = e.GetAttribute("Name");
                if (name.Length == 0) name = e.Name;
                CATDialog w = create(e.Name, iParent, name);
                setup(e, w, iController, iOwner);
                if (!(w is CATUserDialog && e.Name.IndexOf('.') > 0)) build(e, w, iController, iOwner);
            }
            if (iParent is CATWizard) ((CATWizard)iParent).show(0);
        }

        private static CATDialog create(string iClass, CATDialog iParent, string iName)
        {
            Type t = iClass == "Page" ? typeof(CATFrame) : findType(iClass.IndexOf('.') > 0 ? iClass : "com.quavanex.catjdialog." + iClass);
            if (t == null) throw new java.lang.RuntimeException("Unknown widget class: " + iClass);
            ConstructorInfo c = t.GetConstructor(new Type[] { typeof(CATDialog), typeof(string) });
            if (c != null) return (CATDialog)c.Invoke(new object[] { iParent, iName });
            CATDialog d = (CATDialog)Activator.CreateInstance(t);
            d.attach(iParent, iName);
            return d;
        }

        private static void setup(XmlElement iElement, CATDialog iWidget, object iController, object iOwner)
        {
            foreach (XmlAttribute a in iElement.Attributes)
            {
                switch (a.Name)
                {
                    case "Name": fill(iController, a.Value, iWidget); if (iOwner != null && iOwner != iController) fill(iOwner, a.Value, iWidget); break;
                    case "Controller": break;
                    case "Title": iWidget.setTitle(a.Value); break;
                    case "Text": if (iWidget is CATTextField) ((CATTextField)iWidget).setText(a.Value); else iWidget.setTitle(a.Value); break;
                    case "Visible": iWidget.setVisibility(a.Value == "true"); break;
                    case "Enabled": iWidget.setEnable(a.Value == "true"); break;
                    case "Items": ((CATComboBox)iWidget).setItems(a.Value.Split('|')); break;
                    case "Group": group((CATRadioButton)iWidget, a.Value); break;
                    default: iWidget.addCallback(new CATNotification(a.Name), iController, a.Value, null); break;
                }
            }
        }

        // Joins the radio button to the group of the same name among its siblings, or starts that group.
        private static void group(CATRadioButton iButton, string iGroup)
        {
            CATRadioButton mate = (CATRadioButton)iButton._parent._children.Find(c => c != iButton && c is CATRadioButton && ((CATRadioButton)c)._group != null && ((CATRadioButton)c)._group._name == iGroup);
            iButton.setGroup(mate == null ? new CATRadioButtonGroup { _name = iGroup } : mate._group);
        }

        private static void fill(object iTarget, string iName, CATDialog iWidget)
        {
            FieldInfo f = iTarget.GetType().GetField("_" + iName, BindingFlags.Public | BindingFlags.Instance);
            if (f != null && f.FieldType.IsInstanceOfType(iWidget)) f.SetValue(iTarget, iWidget);
        }

        /// Sends the notification to every dialog of the tree, innermost first.
        public static void sendToAll(CATDialog iDialog, CATNotification iNotification)
        {
            foreach (CATDialog c in iDialog._children.ToArray()) sendToAll(c, iNotification);
            iDialog.sendNotification(iNotification);
        }

        private static Dictionary<string, Type> _types = new Dictionary<string, Type>();
        private static bool _scanned;

        /// A class by its full name, among the loaded assemblies and those beside the program.
        public static Type findType(string iName)
        {
            lock (_types)
            {
                Type t;
                if (_types.TryGetValue(iName, out t)) return t;
                for (int pass = 0; pass < 2 && t == null; pass++)
                {
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) if ((t = a.GetType(iName)) != null) break;
                    if (t == null && !_scanned)
                    {
                        _scanned = true;
                        foreach (string dll in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                            try { Assembly.LoadFrom(dll); } catch (BadImageFormatException) { } // by path, so that a library the deps.json does not list loads too; native ones are skipped
                    }
                }
                if (t != null) _types[iName] = t;
                return t;
            }
        }
    }
}
