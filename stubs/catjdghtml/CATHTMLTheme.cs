// Stands in for the dialog framework's HTML theme cache (catjdialog.catjdghtml.CATHTMLTheme): the themes the
// front end knows, the .XMLTheme files under resources/stylesheets of the install path, read once per install
// path and read again after reloadTheme.
using System.Collections.Generic;

namespace com.quavanex.catjdialog.catjdghtml
{
    public class CATHTMLTheme
    {
        private static readonly Dictionary<string, string[]> _themes = new Dictionary<string, string[]>();

        /// <summary>Forgets the themes read, so that added or removed theme files are seen.</summary>
        public static void reloadTheme()
        {
            lock (_themes) _themes.Clear();
        }

        /// <summary>True when iName is a theme of the install path list iInstallPath.</summary>
        public static bool isTheme(string iInstallPath, string iName)
        {
            string[] names;
            lock (_themes)
                if (!_themes.TryGetValue(iInstallPath ?? "", out names))
                    _themes[iInstallPath ?? ""] = names = com.quavanex.catjsystem.CATUtilities.searchFileNames(iInstallPath, "resources/stylesheets", ".XMLTheme");
            return System.Array.IndexOf(names, iName) >= 0;
        }
    }
}
