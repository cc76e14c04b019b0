/*
 * Fills two combo boxes so a user can pick a framework and one of its message catalogs, then opens
 * an editor on that pair. onCreate derives a workspace folder from the CATInstallPath environment
 * value and lists, as frameworks, its subfolders that hold an IdentityCard folder. It then calls
 * onComboSelected directly so the catalog list matches the framework first shown. onComboSelected
 * rescans the selected framework's CNext/resources folders on each call and reads _workspace, so
 * onCreate must run first. onEdit passes the framework and catalog, joined by "*", to the document
 * manager.
 */
using com.quavanex.catjdialog;
using com.ms.vjsharp.cor;
using com.ms.vjsharp.lang;
using java.io;
using java.util;

namespace com.quavanex.catjsystem.catjsyadmin
{
    public class CATMessageCatalogSelector
    {
        public CATComboBox _Framework;
        public CATComboBox _Catalog;
        /// <summary>
        /// Parent folder of the first install path entry; set in onCreate and read by
        /// onComboSelected, so it is null until onCreate has run.
        /// </summary>
        private File _workspace;
        public CATMessageCatalogSelector()
        {
        }

        public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // The value may hold several paths joined by File.pathSeparator; an unset value gives
            // an empty string.
            string installPath = _Framework.getSession().getEnv().getValue("CATInstallPath", "");
            // A single trailing separator is dropped before the cut below, e.g. "/ws/inst:/other:"
            // becomes "/ws/inst:/other".
            if (StringImpl.endsWith(installPath, File.pathSeparator))
            {
                installPath = StringImpl.substring(installPath, 0, StringImpl.length(installPath) - 1);
            }
            // The test is > 0, not >= 0, so a separator in the very first position leaves the
            // string unchanged; otherwise everything from the first separator on is cut, giving
            // "/ws/inst".
            if (StringImpl.indexOf(installPath, File.pathSeparator) > 0)
            {
                installPath = StringImpl.substring(installPath, 0, StringImpl.indexOf(installPath, File.pathSeparator));
            }
            // The workspace is the parent of that entry, e.g. "/ws/inst" gives "/ws".
            _workspace = new File(new File(installPath).getParent());
            string[] entries = _workspace.list();
            Vector frameworks = new Vector();
            for (int i = 0; i < entries.Length; i++)
            {
                File entry = new File(_workspace, entries[i]);
                if (!entry.isDirectory())
                {
                    continue;
                }
                // Plain files are skipped above; a folder counts as a framework only when it
                // contains an IdentityCard folder.
                if (new File(entry, "IdentityCard").isDirectory())
                {
                    frameworks.addElement(entries[i]);
                }
            }
            CATUtilities.sort(frameworks);
            _Framework.setItems(frameworks.elements());
            // The arguments are not read by onComboSelected, so nulls are passed; this fills
            // _Catalog for the framework now selected.
            onComboSelected(null, null, null);
        }

        /// <summary>
        /// Catalog names are merged from msgcatalog files and from dialog files; the Hashtable
        /// drops a name found in both places, and a missing folder adds none.
        /// </summary>
        public virtual void onComboSelected(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // Builds <workspace>/<framework>/CNext/resources/msgcatalog; list returns null for a
            // missing folder, which the files != null guard turns into no iterations.
            File directory = new File(_workspace, _Framework.getSelection());
            directory = new File(directory, "CNext");
            directory = new File(directory, "resources");
            directory = new File(directory, "msgcatalog");
            string[] files = directory.list();
            Hashtable catalogs = new Hashtable();
            int i;
            for (i = 0; files != null && i < files.Length; i++)
            {
                if (!StringImpl.endsWith(files[i], ".CATNls"))
                {
                    continue;
                }
                // Key and value are both the file name; only the keys are read later.
                catalogs.put(files[i], files[i]);
            }
            directory = new File(_workspace, _Framework.getSelection());
            directory = new File(directory, "CNext");
            directory = new File(directory, "resources");
            directory = new File(directory, "dialog");
            files = directory.list();
            int j;
            for (j = 0; files != null && j < files.Length; j++)
            {
                if (!StringImpl.endsWith(files[j], ".XMLDlg"))
                {
                    continue;
                }
                // Cuts the six characters "XMLDlg" and keeps the dot, so "Foo.XMLDlg" becomes
                // "Foo.CATNls" and matches a catalog file of the same base name.
                files[j] = StringImpl.substring(files[j], 0, StringImpl.length(files[j]) - 6) + "CATNls";
                catalogs.put(files[j], files[j]);
            }
            Vector names = new Vector();
            Enumeration keys = catalogs.keys();
            while (keys.hasMoreElements())
            {
                names.addElement(keys.nextElement());
            }
            // Hashtable key order is unspecified, so the names are sorted before they reach the
            // combo box.
            CATUtilities.sort(names);
            _Catalog.setItems(names.elements());
        }

        public virtual void onEdit(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // The document name is framework, "*", catalog, e.g. "FwA*Foo.CATNls".
            CATDocumentManager.getDocumentManager(_Framework).activate("MessageCatalogEditor", _Framework.getSelection().ToString() + "*" + _Catalog.getSelection().ToString());
        }

        [JavaFlags(4227077), JavaThrownExceptions("1;java/lang/CloneNotSupportedException;")]
        public virtual object MemberwiseClone()
        {
            // The result of ObjectImpl.clone is discarded; the returned object comes from
            // base.MemberwiseClone, a shallow copy.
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
