// Stands in for the host's command description server (server "CATJdgCmdDesc"): reads the command
// descriptions and option categories from resources/CATJdgCmdDesc.xml under each install path entry.
//
// File form (texts without lang are the default; lang="fr" or "fr_FR" for a locale):
// <CommandDescriptions>
//   <Command Name="X" XMLDlg="X"><Title>..</Title><Title lang="fr">..</Title><ShortHelp/><LongHelp/><KeyWords/>
//     <Property Name="Portlet" Value="true"/></Command>
//   <Option Name="Settings" Icon="Folder"><Label>..</Label>
//     <Option Name="Proxy" Command="CATJadProxyConfig" Admin="true"/></Option>
// </CommandDescriptions>
using System;
using System.Collections.Generic;
using System.Xml;
using com.quavanex.catjsystem.catjsyprocess;

namespace com.quavanex.catjdialog
{
    public class CATCommandDescriptionServer
    {
        /// <summary>One option category: its name, icon and the option panel command it opens.</summary>
        public class OptionInfo
        {
            public String _catName;
            public String _icon;
            public String _commandname;
            internal bool _admin;
            internal String _path;
            internal Dictionary<String, String> _labels = new Dictionary<String, String>();
            internal List<OptionInfo> _children = new List<OptionInfo>();
        }

        private class Command
        {
            public String _name, _xmlDlg;
            public Dictionary<String, Dictionary<String, String>> _texts = new Dictionary<String, Dictionary<String, String>>();
            public Dictionary<String, String> _props = new Dictionary<String, String>();
        }

        private const String FILE = "resources/CATJdgCmdDesc.xml";

        private List<Command> _commands = new List<Command>();
        private OptionInfo _root = new OptionInfo();

        /// <summary>Reads the description file under each entry of the install path list iConcatenation
        /// (separator File.pathSeparator). A command or option described twice keeps what came first
        /// and takes what it lacked.</summary>
        public virtual void init(String iConcatenation)
        {
            if (iConcatenation == null) return;
            foreach (String entry in iConcatenation.Split(System.IO.Path.PathSeparator))
            {
                if (entry.Trim().Length == 0) continue;
                String file = System.IO.Path.Combine(entry.Trim(), FILE);
                if (!System.IO.File.Exists(file)) continue;
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    if (e == null) continue;
                    if (e.Name == "Command") readCommand(e);
                    else if (e.Name == "Option") readOption(e, _root);
                }
            }
        }

        private void readCommand(XmlElement iElem)
        {
            String name = iElem.GetAttribute("Name");
            Command c = _commands.Find(x => x._name == name);
            if (c == null)
            {
                c = new Command();
                c._name = name;
                _commands.Add(c);
            }
            if (c._xmlDlg == null && iElem.HasAttribute("XMLDlg")) c._xmlDlg = iElem.GetAttribute("XMLDlg");
            foreach (XmlNode n in iElem.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e == null) continue;
                if (e.Name == "Property")
                {
                    if (!c._props.ContainsKey(e.GetAttribute("Name"))) c._props[e.GetAttribute("Name")] = e.GetAttribute("Value");
                    continue;
                }
                if (!c._texts.ContainsKey(e.Name)) c._texts[e.Name] = new Dictionary<String, String>();
                if (!c._texts[e.Name].ContainsKey(e.GetAttribute("lang"))) c._texts[e.Name][e.GetAttribute("lang")] = e.InnerText.Trim();
            }
        }

        private void readOption(XmlElement iElem, OptionInfo iParent)
        {
            String name = iElem.GetAttribute("Name");
            OptionInfo o = iParent._children.Find(x => x._catName == name);
            if (o == null)
            {
                o = new OptionInfo();
                o._catName = name;
                o._path = (iParent == _root ? "" : iParent._path) + "/" + name;
                iParent._children.Add(o);
            }
            if (o._icon == null && iElem.HasAttribute("Icon")) o._icon = iElem.GetAttribute("Icon");
            if (o._commandname == null && iElem.HasAttribute("Command")) o._commandname = iElem.GetAttribute("Command");
            if (iElem.GetAttribute("Admin") == "true" || iParent._admin) o._admin = true;
            foreach (XmlNode n in iElem.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e == null) continue;
                if (e.Name == "Option") readOption(e, o);
                else if (e.Name == "Label" && !o._labels.ContainsKey(e.GetAttribute("lang"))) o._labels[e.GetAttribute("lang")] = e.InnerText.Trim();
            }
        }

        /// <summary>The text for iLocale ("fr_FR", then "fr"), else the default text, else null.</summary>
        private static String localized(Dictionary<String, String> iTexts, String iLocale)
        {
            if (iTexts == null) return null;
            String s;
            if (iLocale != null && iLocale.Length > 0)
            {
                String loc = iLocale.Replace('-', '_');
                if (iTexts.TryGetValue(loc, out s)) return s;
                int u = loc.IndexOf('_');
                if (u > 0 && iTexts.TryGetValue(loc.Substring(0, u), out s)) return s;
            }
            return iTexts.TryGetValue("", out s) ? s : null;
        }

        private String text(String iCommand, String iKind, String iLocale, String iDefault)
        {
            Command c = _commands.Find(x => x._name == iCommand);
            Dictionary<String, String> texts = null;
            if (c != null) c._texts.TryGetValue(iKind, out texts);
            return localized(texts, iLocale) ?? iDefault;
        }

        /// <summary>The described command names in file order; with iProperty, only those carrying that property.</summary>
        public virtual String[] getAllCommandsWithInfo(CATSession iSession, String iProperty)
        {
            List<String> names = new List<String>();
            foreach (Command c in _commands)
                if (iProperty == null || c._props.ContainsKey(iProperty)) names.Add(c._name);
            return names.ToArray();
        }

        public virtual String getCommandTitle(String iCommand, String iLocale, String iDefault) { return text(iCommand, "Title", iLocale, iDefault); }
        public virtual String getCommandShortHelp(String iCommand, String iLocale, String iDefault) { return text(iCommand, "ShortHelp", iLocale, iDefault); }
        public virtual String getCommandLongHelp(String iCommand, String iLocale, String iDefault) { return text(iCommand, "LongHelp", iLocale, iDefault); }
        public virtual String getCommandKeyWords(String iCommand, String iLocale, String iDefault) { return text(iCommand, "KeyWords", iLocale, iDefault); }

        /// <summary>The property's value, or null when the command or the property is not described.</summary>
        public virtual String getCommandProperty(CATSession iSession, String iCommand, String iName)
        {
            Command c = _commands.Find(x => x._name == iCommand);
            String v = null;
            if (c != null) c._props.TryGetValue(iName, out v);
            return v;
        }

        /// <summary>The layout the command opens: its XMLDlg, else its own name.</summary>
        public virtual String getXMLDlgName(CATSession iSession, String iCommand)
        {
            Command c = _commands.Find(x => x._name == iCommand);
            return c != null && c._xmlDlg != null ? c._xmlDlg : iCommand;
        }

        /// <summary>The category at iPath ("/A/B"); null path is the root; unknown path gives null.</summary>
        public virtual OptionInfo getOptions(CATSession iSession, String iPath)
        {
            if (iPath == null) return _root;
            OptionInfo o = _root;
            foreach (String part in iPath.Split('/'))
            {
                if (part.Length == 0) continue;
                o = o._children.Find(x => x._catName == part);
                if (o == null) return null;
            }
            return o;
        }

        /// <summary>The sub-categories of iPath; admin-only ones only when iAdmin. Null when iPath is unknown.</summary>
        public virtual OptionInfo[] getChildOptions(CATSession iSession, String iPath, bool iAdmin)
        {
            OptionInfo o = getOptions(iSession, iPath);
            if (o == null) return null;
            return o._children.FindAll(x => iAdmin || !x._admin).ToArray();
        }

        public virtual bool hasChildren(CATSession iSession, String iPath)
        {
            OptionInfo o = getOptions(iSession, iPath);
            return o != null && o._children.Count > 0;
        }

        /// <summary>The category's label in the session's locale, or null when it has none.</summary>
        public virtual String getCategoryLabel(CATSession iSession, String iPath)
        {
            OptionInfo o = getOptions(iSession, iPath);
            return o == null ? null : localized(o._labels, iSession == null ? null : iSession.getLocale());
        }

        /// <summary>The path of the first category that opens the command iName, or null.</summary>
        public virtual String getPathFromName(CATSession iSession, String iName)
        {
            OptionInfo o = find(_root, iName);
            return o == null ? null : o._path;
        }

        /// <summary>True when the category that opens the command iName is for administrators only.</summary>
        public virtual bool isOptionAdmin(CATSession iSession, String iName)
        {
            OptionInfo o = find(_root, iName);
            return o != null && o._admin;
        }

        private static OptionInfo find(OptionInfo iFrom, String iCommand)
        {
            foreach (OptionInfo c in iFrom._children)
            {
                if (c._commandname == iCommand) return c;
                OptionInfo f = find(c, iCommand);
                if (f != null) return f;
            }
            return null;
        }
    }
}
