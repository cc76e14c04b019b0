// Stands in for the host's access control list: entries of identity id and security token.
using CATSecurityID = com.quavanex.catjsystem.catjsypo.CATSecurityID;

namespace com.quavanex.catjsystem
{
    public class CATACL
    {
        public class Entry
        {
            public System.String _sid;
            public CATSecurityToken _st;
            internal Entry(System.String iSid, CATSecurityToken iSt) { _sid = iSid; _st = iSt; }
        }

        private java.util.Vector _entries = new java.util.Vector();

        public virtual java.util.Enumeration getEntries()
        {
            return _entries.elements();
        }

        public virtual void add(CATSecurityID iSid, CATSecurityToken iSt)
        {
            add(iSid.getID(), iSt);
        }

        internal void add(System.String iSid, CATSecurityToken iSt)
        {
            if (find(iSid, iSt) < 0) _entries.addElement(new Entry(iSid, iSt));
        }

        public virtual void remove(CATSecurityID iSid, CATSecurityToken iSt)
        {
            int i = find(iSid.getID(), iSt);
            if (i >= 0) _entries.removeElementAt(i);
        }

        /// <summary>True when an entry grants the token to the identity itself or, for a user,
        /// to one of its groups.</summary>
        public virtual bool isAuthorized(CATSecurityID iSid, CATSecurityToken iSt)
        {
            if (find(iSid.getID(), iSt) >= 0) return true;
            com.quavanex.catjsystem.catjsypo.CATPO.User user = iSid as com.quavanex.catjsystem.catjsypo.CATPO.User;
            if (user != null)
                foreach (System.String group in user._groupIDs)
                    if (find(group, iSt) >= 0) return true;
            return false;
        }

        private int find(System.String iSid, CATSecurityToken iSt)
        {
            for (int i = 0; i < _entries.size(); i++)
            {
                Entry e = (Entry)_entries.elementAt(i);
                if (e._sid.Equals(iSid) && e._st == iSt) return i;
            }
            return -1;
        }
    }
}
