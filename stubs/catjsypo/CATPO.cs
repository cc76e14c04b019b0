// Stands in for the host's people and organization service: users and groups read from the XML
// data file named by the environment variable CATPOFile, e.g.
//   <PO><Group ID="g:admins"/>
//       <User ID="u:jdoe" Login="jdoe" Name="John Doe" Groups="g:admins"/></PO>
using CATEnvironment = com.quavanex.catjsystem.catjsyenv.CATEnvironment;

namespace com.quavanex.catjsystem.catjsypo
{
    public class CATPO
    {
        private const System.String FILE_VARIABLE = "CATPOFile";

        private java.util.Vector _users = new java.util.Vector();
        private java.util.Vector _groups = new java.util.Vector();

        public CATPO(CATEnvironment iEnv)
        {
            load(iEnv);
        }

        public virtual CATIUser getUserFromID(System.String iID)
        {
            for (int i = 0; i < _users.size(); i++)
                if (((User)_users.elementAt(i)).getID().Equals(iID)) return (User)_users.elementAt(i);
            return null;
        }

        public virtual CATIUser getUserFromLogin(System.String iLogin)
        {
            for (int i = 0; i < _users.size(); i++)
                if (((User)_users.elementAt(i))._login.Equals(iLogin)) return (User)_users.elementAt(i);
            return null;
        }

        public virtual java.util.Enumeration getGroups()
        {
            return _groups.elements();
        }

        /// <summary>Test mode: the environment's PO data becomes the given file (a recorded test
        /// runs on its own people and organization), and the data is read again from it.</summary>
        public virtual void switchODTMode(System.String iFile, CATEnvironment iEnv)
        {
            iEnv.setValue(FILE_VARIABLE, iFile);
            load(iEnv);
        }

        private void load(CATEnvironment iEnv)
        {
            _users.removeAllElements();
            _groups.removeAllElements();
            System.String file = iEnv.getValue(FILE_VARIABLE, null);
            if (file == null || file.Length == 0) return;
            if (!System.IO.File.Exists(file)) return;
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(file);
            foreach (System.Xml.XmlElement e in doc.DocumentElement.SelectNodes("Group"))
                _groups.addElement(new Group(e.GetAttribute("ID")));
            foreach (System.Xml.XmlElement e in doc.DocumentElement.SelectNodes("User"))
                _users.addElement(new User(e.GetAttribute("ID"), e.GetAttribute("Login"), e.GetAttribute("Name"),
                    e.GetAttribute("Groups").Split(' ', System.StringSplitOptions.RemoveEmptyEntries)));
        }

        internal class User : CATIUser
        {
            private System.String _id, _name;
            internal System.String _login;
            internal System.String[] _groupIDs;
            internal User(System.String iID, System.String iLogin, System.String iName, System.String[] iGroupIDs)
            {
                _id = iID; _login = iLogin; _name = iName; _groupIDs = iGroupIDs;
            }
            public System.String getID() { return _id; }
            public System.String getName() { return _name; }
        }

        internal class Group : CATIGroup
        {
            private System.String _id;
            internal Group(System.String iID) { _id = iID; }
            public System.String getID() { return _id; }
        }
    }
}
