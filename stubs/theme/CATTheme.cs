// Stands in for the dialog framework's theme access (catjdialog.theme.CATTheme): the theme a dialog's session uses.
using com.quavanex.catjdialog.catjdghtml;

namespace com.quavanex.catjdialog.theme
{
    public class CATTheme
    {
        public const string DEFAULT = "Default";

        /// <summary>The session's CATDialogLook when it names a known theme, else "Default".</summary>
        public static string getThemeName(CATDialog iDialog)
        {
            com.quavanex.catjsystem.catjsyenv.CATEnvironment env = iDialog.getSession().getEnv();
            string look = env.getValue("CATDialogLook", null);
            return look != null && CATHTMLTheme.isTheme(env.getValue("CATInstallPath", null), look) ? look : DEFAULT;
        }
    }
}
