/*
 * Drives an administration panel for role-based security: a roles table with an ACL editor, a
 * matrix of commands against roles, and a per-user audit. Every read and write goes through
 * CATSecurityManager with the setting returned by _Option.getSetting(). RolesModel re-reads that
 * store on every call, so after a write the handlers call refreshContent to redraw. onInit wires
 * the callbacks and hides the editor and the audit tables. Selecting a role shows its ACL, and
 * each edit to it is written back at once. The matrix assigns one role per command, and onAudit
 * checks a typed user against each role's ACL.
 */
using System;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;
namespace com.quavanex.catjsystem.catjsyadmin
{
    public class CATJDialogSecurity
    {
        public com.quavanex.catjdialog.CATOptionPanel _Option;
        public com.quavanex.catjdialog.CATTable _Roles;
        public com.quavanex.catjdialog.CATTextField _NewRole;
        public com.quavanex.catjsystem.catjsyadmin.CATACLEditor _ACLEditor;
        public com.quavanex.catjdialog.CATTable _PortletsMatrix;
        public com.quavanex.catjdialog.CATTextField _User;
        public com.quavanex.catjdialog.CATTable _AuditResultRoles;
        public com.quavanex.catjdialog.CATTable _AuditResultCommands;
        /// <summary>
        /// Toolbar command names for the roles table, set in the constructor; entry 0 is the remove
        /// command that onRoleCommand compares against.
        /// </summary>
        public System.String[] _rolesCmds;
        /// <summary>
        /// Must run before the other handlers, because it installs the table models that they later
        /// cast and read. The ACL editor frame stays hidden until a role is picked. Each edit
        /// raises the modified notification routed to onRoleACLChanged, so changes are stored
        /// without a separate save step.
        /// </summary>
        public virtual void onInit(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
        {
            _ACLEditor.getParent().setVisibility((false));
            _ACLEditor.addCallback(_ACLEditor.getModifiedNotification(), this, "onRoleACLChanged", (null));
            _Roles.setSelection((com.quavanex.catjdialog.CATCellSelection)null);
            _Roles.setKeyModel(new com.quavanex.catjsystem.catjsyadmin.CATJDialogSecurity.RolesModel(this));
            _Roles.setToolbar(new com.quavanex.catjdialog.CATSimpleMenuModel(_Roles, _rolesCmds));
            _Roles.addCallback(_Roles.getToolbarNotification(), this, "onRoleCommand", (null));

            _PortletsMatrix.setKeyModel(new com.quavanex.catjsystem.catjsyadmin.CATJDialogSecurity.PortletsMatrixModel(this));
            // The editor works with the single access token, the same one onAudit passes to
            // isAuthorized, so what is edited here is what the audit evaluates.
            _ACLEditor.setTokens(new CATSecurityToken[] { com.quavanex.catjdialog.CATSecurityManager.getAccessToken() });

            _ACLEditor.getParent().setVisibility((false));
            // The audit tables have no model yet; they are shown once onAudit installs one.
            _AuditResultRoles.setVisibility((false));
            _AuditResultCommands.setVisibility((false));
        }
        /// <summary>
        /// Writes the editor's whole ACL over the selected role's entry. This relies on a row being
        /// selected, and the editor is made visible only by onRoleSelected.
        /// </summary>
        public virtual void onRoleACLChanged(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
        {
            System.String role = _Roles.getSelection()._key;
            com.quavanex.catjdialog.CATSecurityManager.setRoleACL(_Option.getSetting(), role, _ACLEditor.getACL());
        }
        public virtual void onRoleCommand(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
        {
            com.quavanex.catjdialog.CATMenuNotification menuNotification = (com.quavanex.catjdialog.CATMenuNotification)iNotification;
            // Acts only on the remove command and only when a row is selected; any other command,
            // or an empty selection, does nothing.
            if (System.String.Equals(menuNotification.getCommand(), _rolesCmds[0]) && _Roles.getSelection() != null)
            {
                System.String role = _Roles.getSelection()._key;
                // A null ACL is stored for the role. The list is then re-read, and the editor is
                // hidden and emptied so it no longer edits that role.
                com.quavanex.catjdialog.CATSecurityManager.setRoleACL(_Option.getSetting(), role, (CATACL)null);
                _Roles.getKeyModel().refreshContent();
                _ACLEditor.getParent().setVisibility((false));
                _ACLEditor.setACL(null);
            }
        }
        public virtual void onNewRole(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
        {
            // An empty name is ignored. A new role starts with a fresh empty ACL rather than none.
            if (!System.String.Equals(_NewRole.getText(), ""))
            {
                com.quavanex.catjdialog.CATSecurityManager.setRoleACL(_Option.getSetting(), _NewRole.getText(), new CATACL());
                _Roles.getKeyModel().refreshContent();
            }
        }
        public virtual void onRoleSelected(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
        {
            _ACLEditor.getParent().setVisibility((true));
            System.String role = _Roles.getSelection()._key;
            CATACL acl = com.quavanex.catjdialog.CATSecurityManager.getRoleACL(_Option.getSetting(), role);
            // getRoleACL can return null for a role without an ACL, so an empty one is given to
            // the editor to keep it with an object to edit. The frame title then uses the role's
            // localized text, falling back to the raw role name.
            if (acl == null)
                acl = new CATACL();
            _ACLEditor.setACL(acl);
            ((com.quavanex.catjdialog.CATWebPartFrame)_ACLEditor.getParent()).setTitle(_Roles.getNLS(role, role));
        }
        /// <summary>
        /// Columns 0 and 1 hold the name and description, and clicks there are ignored. A click in
        /// any later column assigns that column's role to the clicked command, replacing its
        /// previous role, since one role name is passed per command. Example: with roles Admin and
        /// Guest, _roleNames is Everyone, Admin, Guest; a click in column 3 gives index 1, Admin,
        /// while column 2 stores null.
        /// </summary>
        public virtual void onPortletsMatrix(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
        {
            System.Int32 column = _PortletsMatrix.getSelection()._column;
            System.String commandName = _PortletsMatrix.getSelection()._key;
            if (column > 1)
            {
                com.quavanex.catjsystem.catjsyadmin.CATJDialogSecurity.PortletsMatrixModel model = (com.quavanex.catjsystem.catjsyadmin.CATJDialogSecurity.PortletsMatrixModel)_PortletsMatrix.getKeyModel();
                // _roleNames is null outside start and stop, so the model is activated before the
                // list is indexed.
                model.activate(iDialog.getSession());
                // Column 2 maps to index 0, the "Everyone" entry, which is not a real role, so no
                // role is stored.
                System.String role = (column == 2) ? null : (System.String)model._roleNames.elementAt(column - 2);
                com.quavanex.catjdialog.CATSecurityManager.setAllowedRoleForCommand(_Option.getSetting(), commandName, role);
                _PortletsMatrix.getKeyModel().refreshContent();
            }
        }
        /// <summary>
        /// Lists the roles and commands available to the user whose login is typed in _User. A role
        /// counts when it has no ACL or its ACL authorizes the user for the access token. A command
        /// counts when its allowed role passes the same test.
        /// </summary>
        public virtual void onAudit(com.quavanex.catjdialog.CATDialog iDialog, com.quavanex.catjdialog.CATNotification iNotification, System.Object iData)
        {
            com.quavanex.catjsystem.catjsypo.CATIUser user = iDialog.getSession().getPO().getUserFromLogin(_User.getText());
            // Unknown login: a message box is shown and the audit tables keep their previous
            // content and visibility.
            if (user == null)
            {
                com.quavanex.catjdialog.CATDocumentManager.getDocumentManager(iDialog).MessageBox("Unknown user", "User [" + _User.getText() + "] not found", 2);
                return;
            }
            java.util.Vector rolesResult = new java.util.Vector();
            System.String[] roles = com.quavanex.catjdialog.CATSecurityManager.getAllRoles(_Option.getSetting());
            for (System.Int32 i = 0; i < roles.Length; i++)
            {
                CATACL acl = com.quavanex.catjdialog.CATSecurityManager.getRoleACL(_Option.getSetting(), roles[i]);
                // A role with no ACL is treated as open to every user.
                if (acl == null || acl.isAuthorized(user, com.quavanex.catjdialog.CATSecurityManager.getAccessToken()))
                    rolesResult.addElement(roles[i]);
            }
            // Sorting gives the result table a stable order regardless of how the store returns
            // roles.
            CATUtilities.sort(rolesResult);
            java.util.Vector commandsResult = new java.util.Vector();
            // Commands come from the command description server looked up by name in the session
            // environment, which is the same list the matrix shows.
            com.quavanex.catjdialog.CATCommandDescriptionServer commandDescriptionServer = (com.quavanex.catjdialog.CATCommandDescriptionServer)CATServerManager.getServer(iDialog.getSession().getEnv(), "CATJdgCmdDesc");
            System.String[] cmds = commandDescriptionServer.getAllCommandsWithInfo(iDialog.getSession(), null);
            for (System.Int32 i = 0; i < cmds.Length; i++)
            {
                System.String roleName = com.quavanex.catjdialog.CATSecurityManager.getAllowedRoleForCommand(_Option.getSetting(), cmds[i]);
                // A command with no stored role is checked against the role named Default, and if
                // that role has no ACL the command is included.
                if (roleName == null)
                    roleName = "Default";
                CATACL acl = com.quavanex.catjdialog.CATSecurityManager.getRoleACL(_Option.getSetting(), roleName);
                if (acl == null || acl.isAuthorized(user, com.quavanex.catjdialog.CATSecurityManager.getAccessToken()))
                    commandsResult.addElement(cmds[i]);
            }
            CATUtilities.sort(commandsResult);
            // Each fallback ends with a space before the user name.
            _AuditResultRoles.setKeyModel(new com.quavanex.catjsystem.catjsyadmin.CATJDialogSecurity.ResultModel(this, rolesResult, _AuditResultRoles.getNLS("Rolesfor", "Roles for ") + user.getName()));
            _AuditResultRoles.setVisibility((true));
            _AuditResultCommands.setKeyModel(new com.quavanex.catjsystem.catjsyadmin.CATJDialogSecurity.ResultModel(this, commandsResult, _AuditResultCommands.getNLS("Commandsfor", "Commands for ") + user.getName()));
            _AuditResultCommands.setVisibility((true));
        }
        public CATJDialogSecurity()
            : base()
        {
            // onInit builds the toolbar from this array and onRoleCommand reads entry 0, so it has
            // to be set here before onInit runs.
            _rolesCmds = new System.String[] { "RemoveRole" };
        }
        /// <summary>
        /// Read-only one-column model over a vector of names built by onAudit. Each row key is also
        /// its displayed cell, and the column title is fixed at construction.
        /// </summary>
        private class ResultModel : com.quavanex.catjdialog.CATKeyTableModel
        {
            private java.util.Vector _result;
            private System.String _title;
            private CATJDialogSecurity outerInstance;
            public ResultModel(com.quavanex.catjsystem.catjsyadmin.CATJDialogSecurity outerInstance, java.util.Vector iResult, System.String iTitle)
            {
                this.outerInstance = outerInstance;
                _result = iResult;
                _title = iTitle;
            }
            override public void getKeys(System.Int32 iOff, System.String[] oKeys)
            {
                // Copies the window that starts at iOff. Unlike RolesModel there is no clamp, so
                // iOff plus oKeys.Length must not exceed the vector size.
                for (System.Int32 i = 0; i < oKeys.Length; i++)
                    oKeys[i] = _result.elementAt(i + iOff).ToString();
            }
            override public System.Int32 getColumnCount()
            {
                return 1;
            }
            override public System.Int32 getKeyCount()
            {
                return _result.size();
            }
            override public System.String getCell(System.String iRow, System.Int32 iCol)
            {
                return iRow;
            }
            override public System.String getColumnTitle(System.Int32 iCol)
            {
                return _title;
            }
        }
        /// <summary>
        /// Model for the command-by-role matrix. Rows are command names, column 0 shows the command
        /// title, column 1 its help, and each column from 2 onward a checkbox for one entry of
        /// _roleNames. Column c maps to _roleNames[c - 2], so two stored roles give five columns.
        /// </summary>
        private class PortletsMatrixModel : com.quavanex.catjdialog.CATKeyTableModel
        {
            /// <summary>
            /// Filled by start and cleared by stop. Index 0 is the Everyone entry, which stands for
            /// a command with no stored role.
            /// </summary>
            public java.util.Vector _roleNames;
            private CATJDialogSecurity outerInstance;
            public override System.Int32 getColumnCount()
            {
                return 2 + _roleNames.size();
            }
            /// <summary>
            /// Asks the command server on each call, so the row count follows the current command
            /// list.
            /// </summary>
            public override System.Int32 getKeyCount()
            {
                com.quavanex.catjdialog.CATCommandDescriptionServer commandDescriptionServer = (com.quavanex.catjdialog.CATCommandDescriptionServer)CATServerManager.getServer(outerInstance._Option.getSession().getEnv(), "CATJdgCmdDesc");
                System.String[] cmds = commandDescriptionServer.getAllCommandsWithInfo(outerInstance._Option.getSession(), null);
                return cmds.Length;
            }
            /// <summary>
            /// Rebuilds and sorts the command list on each call, so rows keep a sorted order that
            /// matches getKeyCount. The window at iOff must lie inside that list.
            /// </summary>
            public override void getKeys(System.Int32 iOff, System.String[] oKeys)
            {
                java.util.Vector cmdsVect = new java.util.Vector();
                com.quavanex.catjdialog.CATCommandDescriptionServer commandDescriptionServer = (com.quavanex.catjdialog.CATCommandDescriptionServer)CATServerManager.getServer(outerInstance._Option.getSession().getEnv(), "CATJdgCmdDesc");
                System.String[] cmds = commandDescriptionServer.getAllCommandsWithInfo(outerInstance._Option.getSession(), null);
                for (System.Int32 i = 0; i < cmds.Length; i++)
                    cmdsVect.addElement(cmds[i]);
                CATUtilities.sort(cmdsVect);
                for (System.Int32 i = 0; i < oKeys.Length; i++)
                    oKeys[i] = cmdsVect.elementAt(i + iOff).ToString();
            }
            /// <summary>
            /// Column 0 shows the localized title with the key as fallback. Column 1 shows the long
            /// help, else the short help, else an empty string. Role columns show the role's
            /// localized name.
            /// </summary>
            public override System.String getCell(System.String iKey, System.Int32 iCol)
            {
                if (iCol == 0)
                {
                    com.quavanex.catjdialog.CATCommandDescriptionServer commandDescriptionServer = (com.quavanex.catjdialog.CATCommandDescriptionServer)CATServerManager.getServer(outerInstance._Option.getSession().getEnv(), "CATJdgCmdDesc");
                    return commandDescriptionServer.getCommandTitle(iKey, outerInstance._Option.getSession().getLocale(), iKey);
                }
                else if (iCol == 1)
                {
                    com.quavanex.catjdialog.CATCommandDescriptionServer commandDescriptionServer = (com.quavanex.catjdialog.CATCommandDescriptionServer)CATServerManager.getServer(outerInstance._Option.getSession().getEnv(), "CATJdgCmdDesc");
                    System.String help = commandDescriptionServer.getCommandLongHelp(iKey, outerInstance._Option.getSession().getLocale(), null);
                    if (help == null)
                        help = commandDescriptionServer.getCommandShortHelp(iKey, outerInstance._Option.getSession().getLocale(), null);
                    if (help == null)
                        help = "";
                    return help;
                }
                else
                    return outerInstance._PortletsMatrix.getNLS((System.String)_roleNames.elementAt(iCol - 2), (System.String)_roleNames.elementAt(iCol - 2));
            }
            /// <summary>
            /// Only the two text columns get a title. Role columns get an empty string, and their
            /// role names appear in the cells instead.
            /// </summary>
            public override System.String getColumnTitle(System.Int32 iCol)
            {
                if (iCol == 0)
                    return outerInstance._PortletsMatrix.getNLS("Column.Name", "Name");
                else if (iCol == 1)
                    return outerInstance._PortletsMatrix.getNLS("Column.Description", "Description");
                else
                    return "";
            }
            /// <summary>
            /// Marks the role column that matches the command's stored role. Because &amp;&amp;
            /// binds tighter than ||, a null role lights column 2, Everyone. Example: a stored role
            /// Admin at _roleNames[1] lights column 3 only.
            /// </summary>
            public override System.Boolean getState(System.String iKey, System.Int32 iCol)
            {
                System.Boolean state = false;
                if (iCol > 1)
                {
                    System.String roleName = com.quavanex.catjdialog.CATSecurityManager.getAllowedRoleForCommand(outerInstance._Option.getSetting(), iKey);
                    if (roleName == null && iCol == 2 || _roleNames.elementAt(iCol - 2).Equals(roleName))
                        state = true;
                }
                return state;
            }
            /// <summary>
            /// Role columns report a different cell type from the two text columns, and getState
            /// supplies their on or off value.
            /// </summary>
            public override System.Int32 getType(System.String iRow, System.Int32 iCol)
            {
                if (iCol > 1)
                    return 8;
                else
                    return 0;
            }
            /// <summary>
            /// Rebuilds the role list from the store each time the model starts. Everyone is placed
            /// first, so column 2 always means no stored role.
            /// </summary>
            public override void start(CATSession iSession)
            {
                _roleNames = new java.util.Vector();
                // Role names are kept as stored, so the matrix writes them back as they are; getCell
                // shows their localized text.
                _roleNames.addElement("Everyone");
                System.String[] roles = com.quavanex.catjdialog.CATSecurityManager.getAllRoles(outerInstance._Option.getSetting());
                for (System.Int32 i = 0; i < roles.Length; i++)
                    _roleNames.addElement(roles[i]);
            }
            public override void stop(CATSession iSession)
            {
                _roleNames = null;
            }
            public PortletsMatrixModel(CATJDialogSecurity outerInstance)
            {
                this.outerInstance = outerInstance;
            }
        }
        /// <summary>
        /// One-column model listing every role from the store. It keeps no copy, so refreshContent
        /// after a write shows the current list.
        /// </summary>
        private class RolesModel : com.quavanex.catjdialog.CATKeyTableModel
        {
            private CATJDialogSecurity outerInstance;
            public override System.Int32 getColumnCount()
            {
                return 1;
            }
            public override System.Int32 getKeyCount()
            {
                System.String[] roles = com.quavanex.catjdialog.CATSecurityManager.getAllRoles(outerInstance._Option.getSetting());
                return roles.Length;
            }
            public override void getKeys(System.Int32 iOff, System.String[] oKeys)
            {
                System.String[] roles = com.quavanex.catjdialog.CATSecurityManager.getAllRoles(outerInstance._Option.getSetting());
                // Clamps the window to the role count. Example: with 5 roles, iOff 3 and 4 slots,
                // max is 5, so only oKeys[0] and oKeys[1] are written.
                System.Int32 max = System.Math.Min(roles.Length, iOff + oKeys.Length);
                for (System.Int32 i = iOff; i < max; i++)
                    oKeys[i - iOff] = roles[i];
            }
            /// <summary>
            /// Cells show the role's localized text, falling back to the stored name.
            /// </summary>
            public override System.String getCell(System.String iRow, System.Int32 iCol)
            {
                return outerInstance._Roles.getNLS(iRow, iRow);
            }
            public override System.String getColumnTitle(System.Int32 iCol)
            {
                return outerInstance._Roles.getNLS("Roles", "Roles");
            }
            public RolesModel(CATJDialogSecurity outerInstance)
            {
                this.outerInstance = outerInstance;
            }
        }
    }
}
