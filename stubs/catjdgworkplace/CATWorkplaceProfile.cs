// Stands in for the host's workplace profile: one workplace of the portal with its title, its long
// help and whether it is shown.
namespace com.quavanex.catjdialog.catjdgworkplace
{
    public class CATWorkplaceProfile
    {
        public bool ShowFlg = true;
        private string _name;
        private string _help;

        internal CATWorkplaceProfile(string iName, string iHelp) { _name = iName; _help = iHelp; }

        /// <summary>The stand-in keeps one name whatever the variant asked.</summary>
        public virtual string getName(int iVariant) { return _name; }
        public virtual string getLongHelp() { return _help; }
    }
}
