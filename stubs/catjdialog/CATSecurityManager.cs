// Stands in for the dialog framework's security manager: the access token, the administrator
// test (environment variable CATAdministrators: user or group ids separated by ';'), and roles
// with their ACLs and the role allowed for each command, kept in repository "Security" of a
// setting: attribute "Roles" lists the roles, "Role.<role>" holds "<id>=<token>;..." and
// "Command.<command>" the role allowed for the command.
using CATACL = com.quavanex.catjsystem.CATACL;
using CATSecurityToken = com.quavanex.catjsystem.CATSecurityToken;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;
using CATSetting = com.quavanex.catjsystem.catjsysetting.CATSetting;

namespace com.quavanex.catjdialog
{
    public class CATSecurityManager
    {
        private const System.String REPOSITORY = "Security";

        public static CATSecurityToken getAccessToken()
        {
            return CATSecurityToken.get("Access");
        }

        public virtual bool isAdministrator(CATSession iSession)
        {
            com.quavanex.catjsystem.catjsypo.CATIUser user = iSession.getUser();
            System.String admins = iSession.getEnv().getValue("CATAdministrators", "");
            if (user == null || admins == null) return false;
            CATACL acl = new CATACL();
            foreach (System.String id in admins.Split(';', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries))
                acl.add(id, getAccessToken());
            return acl.isAuthorized(user, getAccessToken());
        }

        /// <summary>Roles in the order they were made.</summary>
        public static System.String[] getAllRoles(CATSetting iSetting)
        {
            return iSetting.getString(REPOSITORY, "Roles", "").Split(';', System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Stores the role's ACL, making the role if new; a null ACL removes the role.</summary>
        public static void setRoleACL(CATSetting iSetting, System.String iRole, CATACL iAcl)
        {
            System.Collections.Generic.List<System.String> roles = new System.Collections.Generic.List<System.String>(getAllRoles(iSetting));
            if (iAcl == null) roles.Remove(iRole);
            else if (!roles.Contains(iRole)) roles.Add(iRole);
            iSetting.setAttribute(REPOSITORY, "Roles", System.String.Join(";", roles), 0);

            System.String entries = "";
            for (java.util.Enumeration e = iAcl == null ? null : iAcl.getEntries(); e != null && e.hasMoreElements();)
            {
                CATACL.Entry entry = (CATACL.Entry)e.nextElement();
                entries += (entries.Length > 0 ? ";" : "") + entry._sid + "=" + entry._st.getName();
            }
            iSetting.setAttribute(REPOSITORY, "Role." + iRole, entries, 0);
        }

        /// <summary>The role's ACL, or null when there is no such role.</summary>
        public static CATACL getRoleACL(CATSetting iSetting, System.String iRole)
        {
            if (System.Array.IndexOf(getAllRoles(iSetting), iRole) < 0) return null;
            CATACL acl = new CATACL();
            foreach (System.String entry in iSetting.getString(REPOSITORY, "Role." + iRole, "").Split(';', System.StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.LastIndexOf('=');
                CATSecurityToken st = CATSecurityToken.get(entry.Substring(eq + 1));
                if (eq > 0 && st != null) acl.add(entry.Substring(0, eq), st);
            }
            return acl;
        }

        /// <summary>Stores the role allowed for the command; null leaves the command without role.</summary>
        public static void setAllowedRoleForCommand(CATSetting iSetting, System.String iCommand, System.String iRole)
        {
            iSetting.setAttribute(REPOSITORY, "Command." + iCommand, iRole == null ? "" : iRole, 0);
        }

        /// <summary>The role allowed for the command, or null when none is stored.</summary>
        public static System.String getAllowedRoleForCommand(CATSetting iSetting, System.String iCommand)
        {
            System.String role = iSetting.getString(REPOSITORY, "Command." + iCommand, "");
            return role.Length == 0 ? null : role;
        }
    }
}
