namespace com.quavanex.catjsystem.catjsyadmin
{
    using System;
    using com.quavanex.catjdialog;
    using com.quavanex.catjsystem.catjsyenv;
    using com.quavanex.catjsystem.catjsysetting;
    using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

    /// <summary>
    /// Panel for CATJOptions
    /// </summary>
    public partial class CATJadOptions : CATUserDialog
    {
        public CATWebPartFrame _optionsFrame;
        public CATTree _categoryTree;
        public CATDialogBox _jadOptions;

        // ----------------- Model oblgatoire pour afficher l'Admin -----------------------
        public class CATOptionsCategoryModel : CATKeyTreeModel
        {
            bool isAdmin = false;
            public CATSession _Session;
            public CATCommandDescriptionServer _cds;

            public CATOptionsCategoryModel(CATSession iSession, bool iAdmin)
            {
                isAdmin = iAdmin;
                _Session = iSession;
                _cds =
                    (CATCommandDescriptionServer)CATServerManager.getServer(
                        _Session.getEnv(), "CATJdgCmdDesc");
            }
            public virtual void selectAndExpand(String iOptionName, CATTree iTree)
            {
                // Builds the tree path of an option, expands each ancestor in turn, then selects
                // the full path.
                String category_complete_path = _cds.getPathFromName(_Session, iOptionName);

                CATCommandDescriptionServer.OptionInfo optionInfo = _cds.getOptions(_Session, category_complete_path);

                if (optionInfo != null && category_complete_path != null)
                {
                    java.util.StringTokenizer categories = new java.util.StringTokenizer(category_complete_path, "/");
                    String key = null;
                    // For "/A/B/C" this expands "/A" then "/A/B" and never expands the last
                    // category itself.
                    while (categories.hasMoreElements())
                    {
                        if (key == null)
                            key = "/" + categories.nextToken();
                        else
                        {
                            iTree.expandKey(key);
                            key = key + "/" + categories.nextToken();
                        }
                    }

                    iTree.selectKey(category_complete_path);
                }
            }
            public virtual CATTreeNodeInfo getNodeInfo(String iKey, bool getChildren)
            {
                // The root is looked up with a null key, which the description server treats as
                // the top level.
                if ("ROOT".Equals(iKey))
                    iKey = null;
                CATCommandDescriptionServer.OptionInfo optionInfo = _cds.getOptions(
                        _Session, iKey);
                if (optionInfo == null)
                    return null;

                String nlsName = optionInfo._catName;
                // A category label, when present, replaces the raw category name as the displayed
                // text.
                if(_cds.getCategoryLabel(_Session, iKey)!= null)
                    nlsName = _cds.getCategoryLabel(_Session, iKey);

                String icon = optionInfo._icon;
                // Categories with no icon of their own use "Folder".
                if (icon == null)
                    icon = "Folder";
                CATTreeNodeInfo nodeInfo = new CATTreeNodeInfo(_cds
                        .hasChildren(_Session, iKey), nlsName,
                        icon);

                if (getChildren)
                {
                    CATCommandDescriptionServer.OptionInfo[] children = _cds
                            .getChildOptions(_Session, iKey, isAdmin);
                    if (children != null)
                    {
                        String[] childKeys = new String[children.Length];
                        for (int i = 0; i < children.Length; i++)
                        {
                            // Child keys append the category name to the parent path; top-level
                            // children start with "/".
                            if (iKey != null)
                                childKeys[i] = iKey + "/" + children[i]._catName;
                            else
                                childKeys[i] = "/" + children[i]._catName;
                        }
                        nodeInfo.setChildrenKeys(childKeys);
                    }
                }
                return nodeInfo;
            }

            public virtual String getRootKey()
            {
                return "ROOT";
            }
        }

        // NE DOIT PAS ETRE UTILISE PAR LES PANELS 
        public class ForbiddenSetting : CATSetting
        {
            CATJadOptions outerClass ;
            private java.util.Vector _touchedRepoList = null;

            public ForbiddenSetting(
                    CATJadOptions outerClass,
                    CATEnvironment iEnv, bool iAdministrator)
                : base(iEnv, iAdministrator)
            {
                this.outerClass = outerClass;
                _touchedRepoList = new java.util.Vector();
            }

            public override void setAttribute(String iRepo, String iName,
                    object iValue, int iLock)
            {
                // Each repository is recorded once, so saveAll and resetAll touch only changed
                // repositories.
                if (!_touchedRepoList.contains(iRepo))
                    _touchedRepoList.addElement(iRepo);

                outerClass._jadOptions.setOKEnable(true);
                outerClass._jadOptions.setAPPLYEnable(true);
                // Cancel (shown as Discard) is managed only in top command mode; otherwise it
                // stays enabled.
                if (outerClass.topCommandMode)
                    outerClass._jadOptions.setCANCELEnable(true);

                base.setAttribute(iRepo, iName, iValue, iLock);
            }
            public override void saveRepo(String iRepo)
            {
                throw new CATSettingException(this.GetType().FullName,
                        "CATJAdministration",
                        "You're not allowed to save setting repository by yourself in Options Management");
            }
            public override void resetRepo(String iRepo)
            {
                throw new CATSettingException(this.GetType().FullName,
                        "CATJAdministration",
                        "You're not allowed to reset setting repository by yourself in Options Management");
            }

            /// <summary>
            /// Force the save of registered CATOptionRepository.
            /// The concerned repositories will be those altered with the setAttribute method.
            /// If none of the attributes have been changed, saving the setting has no effect.
            /// </summary>
            public virtual void saveAll()
            {
                outerClass._jadOptions.setOKEnable(false);
                outerClass._jadOptions.setAPPLYEnable(false);
                if (outerClass.topCommandMode)
                    outerClass._jadOptions.setCANCELEnable(false);

                // Calls the base saveRepo because this class's own saveRepo always throws.
                for (int i = 0; i < _touchedRepoList.size(); i++)
                    base.saveRepo((String) _touchedRepoList.elementAt(i));
            }

            /// <summary>
            /// Force the reset of registered CATOptionRepository.
            /// The concerned repositories will be those altered with the setAttribute method.
            /// If none of the attributes have been changed, resetting the setting has no effect.
            /// </summary>
            public virtual void resetAll()
            {
                outerClass._jadOptions.setOKEnable(false);
                outerClass._jadOptions.setAPPLYEnable(false);
                if (outerClass.topCommandMode)
                    outerClass._jadOptions.setCANCELEnable(false);

                // Calls the base resetRepo because this class's own resetRepo always throws.
                for (int i = 0; i < _touchedRepoList.size(); i++)
                    base.resetRepo((String) _touchedRepoList.elementAt(i));
            }
        }

        /// <summary>
        /// Replaces the repository table and the setting, dropping the list of touched
        /// repositories, so later saves start from nothing changed.
        /// </summary>
        public virtual void resetSettings(CATEnvironment iEnv, bool iAdmin)
        {
            _catOptionHash = new RepositoryManager(this);
            _listIDBefore = new java.util.Hashtable();
            _listIDAfter = new java.util.Hashtable();

            _optionsSetting = new ForbiddenSetting(this, iEnv, iAdmin);
        }

        // ------------------------ Current selected option ------------------------
        private CATOptionsCategoryModel _categoryModel;
        private ForbiddenSetting _optionsSetting;
        private CATOptionPanel _curOption;

        // Hashtable unique des repositories
        public class RepositoryManager : java.util.Hashtable
        {
            CATJadOptions outerInstance ;
            public RepositoryManager(CATJadOptions outerInstance)
            {
                this.outerInstance = outerInstance;
            }
            public override object put(object key, object value)
            {
                CATOptionRepository repository = (CATOptionRepository) value;
                repository.addCallback(
                        repository.getValueChangedNotification(),
                        outerInstance,
                        "onValueChanged", null);
                // The callback is added on every put, including when the key is already present.
                return base.put(key, value);
            }
        }

        public bool isAdmin = false;
        public bool topCommandMode = false;

        private RepositoryManager _catOptionHash;
        private java.util.Hashtable _listIDBefore;
        private java.util.Hashtable _listIDAfter;

        // ----------------- Les listes de repositories pour forcer la sauvegarde ou la remise à jour
        private static CATNotification _beforesubmit = new CATNotification("BeforeSubmit");
        private static CATNotification _aftersubmit = new CATNotification("AfterSubmit");

        private CATCommandDescriptionServer getCDS()
        {

            return (CATCommandDescriptionServer) CATServerManager.getServer(
                            _categoryTree.getSession().getEnv(), "CATJdgCmdDesc");
        }

        /// <summary>
        /// Callback aprť la selection d'une catťgorie dans l'arbre de la catťgorie
        /// </summary>
        /// <param name="iDialog">le dialog ť qui la notification a ťtť envoyťe</param>
        /// <param name="iNotification">la notification d'origine, dont le type est courant : OptionsTreeSelection</param>
        /// <param name="iData">le contenu dynamique de la notification</param>
        public virtual void onCategorySelected(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            String selectedKey = _categoryTree.getSelectedKey();
            // Tant qu'on a pas valider l'option on ne peut pas changer de si
            cleanCurOption();

            // Activate the option identified with this key
            CATCommandDescriptionServer.OptionInfo optionInfo = getCDS()
                    .getOptions(iDialog.getSession(), selectedKey);
            // Categories without an option entry or a command name only close the current panel.
            if (optionInfo != null)
            {
                String commandName = optionInfo._commandname;
                if (commandName != null)
                    activateOption(commandName);
            }
        }

        /// <summary>
        /// Opens the option panel of the command iOptionName in the options frame: its layout is
        /// loaded under the frame and handed the setting, the repository table and the submit
        /// notifications before it is created.
        /// </summary>
        public virtual void activateOption(String iOptionName)
        {
            String layout = getCDS().getXMLDlgName(_jadOptions.getSession(), iOptionName);
            _curOption = (CATOptionPanel) CATLayout.load(layout, null, _optionsFrame);
            _curOption.setContainer(_optionsSetting, _catOptionHash, this, _beforesubmit, _aftersubmit);
            CATLayout.sendToAll(_curOption, new CATNotification("Create"));
            CATLayout.sendToAll(_curOption, new CATNotification("DocumentChanged"));
            _optionsFrame.setVisibility(true);
        }

        //----------------- Le fil conducteur : le Create ------------------------

        /// <summary>
        /// Callback aprť le create du dialog
        /// </summary>
        /// <param name="iDialog">le dialog ť qui la notification a ťtť envoyťe</param>
        /// <param name="iNotification">la notification d'origine, dont le type est courant : Create</param>
        /// <param name="iData">le contenu dynamique de la notification</param>
        public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            CATSecurityManager sm = (CATSecurityManager) CATServerManager
                    .getServer(iDialog.getSession().getEnv(), "CATSecurityManager");
            // Admin status decides the title, the categories shown and whether an admin-only
            // option may be opened.
            isAdmin = sm.isAdministrator(iDialog.getSession());

            if (isAdmin)
                _jadOptions.setTitle(_jadOptions.getNLS("AdminTitle", "Admin"));

            // The setting must exist before any option panel can be activated below.
            resetSettings(iDialog.getSession().getEnv(), isAdmin);
            // Top command mode turns OK/Cancel into Save/Discard and keeps the dialog open after
            // them.
            topCommandMode = isTopCommand();
            if (topCommandMode)
            {
                _jadOptions.setStyle(1);
                _jadOptions.setOKTitle(_jadOptions.getNLS("Save", "Save"));
                _jadOptions
                        .setCANCELTitle(_jadOptions.getNLS("Discard", "Discard"));
                _jadOptions.setOKEnable(false);
                _jadOptions.setCANCELEnable(false);
            }
            else
            {
                _jadOptions.setOKEnable(false);
                _jadOptions.setAPPLYEnable(false);
            }
            _categoryModel = new CATOptionsCategoryModel(iDialog.getSession(),
                    isAdmin);
            _categoryTree.setKeyModel(_categoryModel);
            _categoryTree.setDisplayRoot(false);
            _categoryTree.expandKey(_categoryModel.getRootKey());

            String s_FirstFrameShown = CATDocumentManager.getDocument(iDialog);
            if (s_FirstFrameShown != null
                    && s_FirstFrameShown.Length > 0)
            {
                CATCommandDescriptionServer cds = getCDS();

                // Si ce n'est pas un admin, il est interdit de voir cette
                // Option !!!!
                // bye bye
                if (!isAdmin && cds.isOptionAdmin(iDialog.getSession(), s_FirstFrameShown))
                    _optionsFrame.setVisibility(false);
                else
                {
                    _categoryModel.selectAndExpand(s_FirstFrameShown,
                            _categoryTree);
                    activateOption(s_FirstFrameShown);
                }
            }
            else
                _optionsFrame.setVisibility(false);

        }

        // Dans ce cas c'est une autre gestion des boutons
        private bool isTopCommand()
        {
            // S'il n'y a qu'un seul enfant dans le document manager,
            // c'est que l'on est en frame !!!!
            int nChildren = 0;
            CATDocumentManager dm = CATDocumentManager
                    .getDocumentManager(_jadOptions);
            java.util.Enumeration list = dm.getChildren();
            if (list != null)
            {
                while (list.hasMoreElements())
                {
                    nChildren++;
                    list.nextElement();
                }
            }
            // One child or none means the dialog is the top command; more than one means it is
            // stacked under another.
            return nChildren > 1 ? false : true;
        }

        //------------ Les callbacks standards pour un dialog containeur
        /// <summary>
        /// Callback au click sur Apply
        /// </summary>
        /// <param name="iDialog">le dialog ť qui la notification a ťtť envoyťe</param>
        /// <param name="iNotification">la notification d'origine, dont le type est courant : Apply</param>
        /// <param name="iData">le contenu dynamique de la notification</param>
        public virtual void onApply(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // The current panel flushes its edits first so they reach the repositories before they
            // are written.
            if (_curOption != null)
                _curOption.sendNotification(_curOption
                        .getFlushChangesNotification());

            sendNotification(_beforesubmit);

            try
            {
                // Every repository is flushed, then only the touched setting repositories are
                // saved; a setting error is printed and thrown, which the engine shows.
                java.util.Enumeration keys = _catOptionHash.keys();
                while (keys.hasMoreElements())
                {
                    ((CATOptionRepository)_catOptionHash.get((String)keys.nextElement())).flush(iDialog.getSession(), true);
                }
                _optionsSetting.saveAll();
            }
            catch (CATSettingException s)
            {
                s.printStackTrace();
                throw s;
            }

            sendNotification(_aftersubmit);
        }

        /// <summary>
        /// Callback sur Cancel
        /// </summary>
        /// <param name="iDialog">le dialog ť qui la notification a ťtť envoyťe</param>
        /// <param name="iNotification">la notification d'origine, dont le type est courant : Cancel</param>
        /// <param name="iData">le contenu dynamique de la notification</param>
        public virtual void onCancel(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            cleanCurOption();

            try
            {
                // Discards changes to touched repositories; an error is printed and the dialog
                // still closes or resets.
                _optionsSetting.resetAll();
            }
            catch (CATSettingException s)
            {
                s.printStackTrace();
            }

            // In top command mode the dialog stays open with fresh settings; otherwise it is
            // unstacked.
            if (topCommandMode)
            {
                resetSettings(iDialog.getSession().getEnv(), isAdmin);
            }
            else
            {
                CATDocumentManager.getDocumentManager(iDialog).unstack();
            }
        }

        /// <summary>
        /// Callback sur ok
        /// </summary>
        /// <param name="iDialog">le dialog ť qui la notification a ťtť envoyťe</param>
        /// <param name="iNotification">la notification d'origine, dont le type est courant : Ok</param>
        /// <param name="iData">le contenu dynamique de la notification</param>
        public virtual void onOk(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // As on Apply, the current panel flushes its edits before the repositories are written.
            if (_curOption != null)
                _curOption.sendNotification(_curOption
                        .getFlushChangesNotification());

            sendNotification(_beforesubmit);    
            try
            {
                java.util.Enumeration keys = _catOptionHash.keys();
                while (keys.hasMoreElements())
                {
                    ((CATOptionRepository)_catOptionHash.get((String)keys.nextElement())).flush(iDialog.getSession(), true);
                }
                _optionsSetting.saveAll();
            }
            catch (CATSettingException s)
            {
                // Shown by the engine; the dialog stays open, not closed or reset as if saved.
                s.printStackTrace();
                throw s;
            }

            sendNotification(_aftersubmit);

            // In top command mode the dialog stays open, with the panel closed and the settings
            // renewed.
            if (topCommandMode)
            {
                cleanCurOption();
                resetSettings(iDialog.getSession().getEnv(), isAdmin);
            }
            else
            {
                CATDocumentManager.getDocumentManager(iDialog).unstack();
            }
        }

        private void cleanCurOption()
        {
            // On force la sauvegarde afin de nettoyer les trucs de livem°moire
            // comme les OptionToolbar ARGL !!!!
            if (_curOption != null)
            {
                // The panel flushes its edits before it is destroyed so pending values are not
                // lost.
                _curOption.sendNotification(_curOption
                        .getFlushChangesNotification());
                _curOption.requestDestruction();
                _curOption = null;
                _categoryTree.unselectAll();
            }

            // The frame is hidden even when no panel was open.
            _optionsFrame.setVisibility(false);
        }

        /// <summary>
        /// Callback on value changed for a CATOptionRepository
        /// </summary>
        /// <param name="iDialog">le dialog ť qui la notification a ťtť envoyťe</param>
        /// <param name="iNotif">la notification d'origine, dont le type est courant : OptionsValueChanged</param>
        /// <param name="iData">le contenu dynamique de la notification</param>
        public virtual void onValueChanged(CATDialog iDialog, CATNotification iNotif, object iData)
        {
            _jadOptions.setOKEnable(true);
            _jadOptions.setAPPLYEnable(true);
            // Cancel is managed only in top command mode, matching the other button updates.
            if (topCommandMode)
                _jadOptions.setCANCELEnable(true);
        }
    }
}
