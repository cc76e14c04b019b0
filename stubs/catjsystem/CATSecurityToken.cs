// Stands in for the host's security tokens: the named privileges an ACL entry grants.
namespace com.quavanex.catjsystem
{
    public class CATSecurityToken
    {
        private static readonly java.util.Vector _tokens = new java.util.Vector();
        private System.String _name;

        static CATSecurityToken()
        {
            foreach (System.String name in new System.String[] { "Access", "Read", "Write", "Full Control" })
                _tokens.addElement(new CATSecurityToken(name));
        }

        private CATSecurityToken(System.String iName)
        {
            _name = iName;
        }

        public virtual System.String getName()
        {
            return _name;
        }

        /// <summary>The token of that name, or null.</summary>
        public static CATSecurityToken get(System.String iName)
        {
            for (int i = 0; i < _tokens.size(); i++)
                if (((CATSecurityToken)_tokens.elementAt(i))._name.Equals(iName)) return (CATSecurityToken)_tokens.elementAt(i);
            return null;
        }

        /// <summary>The tokens whose name starts with iPrefix; all of them for null.</summary>
        public static java.util.Enumeration getTokens(System.String iPrefix)
        {
            java.util.Vector v = new java.util.Vector();
            for (int i = 0; i < _tokens.size(); i++)
                if (iPrefix == null || ((CATSecurityToken)_tokens.elementAt(i))._name.StartsWith(iPrefix)) v.addElement(_tokens.elementAt(i));
            return v.elements();
        }
    }
}
