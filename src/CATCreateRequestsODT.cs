/*
 * Drives a wizard that prepares a recorded request test: the user picks a workspace, a framework
 * in it, environment services, an optional database and an optional collaboration file, and then a
 * name. onNext and onPrevious move between pages and call checkPageAvailability to skip pages that
 * do not apply, and onNext fills each page from the file system as it is reached. On the Finish
 * page execute writes a shell script that replays the record, opens a command window and starts a
 * CATRequestsRecord whose RecordChecker leaves out requests from that window. _environment holds
 * the service names ticked in the table that EnvironmentModel feeds, in the order they were
 * ticked.
 */
namespace com.quavanex.catjsystem.catjsyadmin {
    using com.quavanex.catjdialog;
    using com.quavanex.catjsystem.catjsyhttprecord;
    using com.quavanex.catjsystem.catjsypo;
    using com.quavanex.catjsystem.catjsyodt;
    using com.ms.vjsharp.lang;
    using java.io;
    using java.lang;
    using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;
    
    
    public class CATCreateRequestsODT : CATUserDialog {
        
        public CATTextField _Workspace;
        
        public CATComboBox _FrameworkList;
        
        public CATTextField _ODTName;
        
        public CATTextField _DatabaseName;
        
        public CATComboBox _ComboBox2;
        
        public CATCheckBox _Database;
        
        public CATCheckBox _PO;
        
        public CATComboBox _POComboBox;
        
        public CATTextField _POFileName;
        
        public CATLabel _Label1;
        
        public CATWizard _Wizard;
        
        public CATRadioButton _Local;
        
        public CATRadioButton _Remote;
        
        public CATCheckBox _TreeEventsWithPath;
        
        public CATCheckBox _ExternKeys;
        
        public CATCheckBox _ExternWidgetPaths;
        
        public CATTable _EnvTable;
        
        /// <summary>
        /// Created on the first visit to the Environment page and kept for later visits, so the
        /// table stays bound to one model.
        /// </summary>
        private CATCreateRequestsODT.EnvironmentModel _envModel;

        /// <summary>
        /// Service names ticked in the environment table, in tick order; execute joins them with
        /// commas into -DODTEnv, and EnvironmentModel.getState reads this list to show the ticks.
        /// </summary>
        private java.util.Vector _environment;

        /// <summary>
        /// Label title captured the first time fillFinish runs, before any test name is appended to
        /// it.
        /// </summary>
        private string _finishTitle;
        
        public CATCreateRequestsODT(CATDialog iParent, string iName) : 
                base(iParent, iName, "CATCreateRequestsODT") {
            this._environment = new java.util.Vector();
        }
        
        public CATCreateRequestsODT() {
            this._environment = new java.util.Vector();
        }
        
        /// <summary>
        /// Skips pages after a move, in the direction given: Database when its box is clear, PO
        /// when its box is clear, and Preferences every time. It calls itself after each extra
        /// move, so several skipped pages in a row are passed, and it stops on the first page that
        /// is none of these or whose box is ticked.
        /// </summary>
        private void checkPageAvailability(bool iMoveNext) {
            if (StringImpl.equals(this._Wizard.getPosition(), "Database")) {
                if (!this._Database.getState()) {
                    if (iMoveNext) {
                        this._Wizard.moveNext();
                    }
                    else {
                        this._Wizard.movePrevious();
                    }
                    this.checkPageAvailability(iMoveNext);
                }
            }
            else if (StringImpl.equals(this._Wizard.getPosition(), "PO")) {
                if (!this._PO.getState()) {
                    if (iMoveNext) {
                        this._Wizard.moveNext();
                    }
                    else {
                        this._Wizard.movePrevious();
                    }
                    this.checkPageAvailability(iMoveNext);
                }
            }
            else if (StringImpl.equals(this._Wizard.getPosition(), "Preferences")) {
                if (iMoveNext) {
                    this._Wizard.moveNext();
                }
                else {
                    this._Wizard.movePrevious();
                }
                this.checkPageAvailability(iMoveNext);
            }
        }
        
        /// <summary>
        /// Next on the Finish page writes the test; otherwise moves on, skips the pages that do not
        /// apply and fills the page reached.
        /// </summary>
        public virtual void onNext(CATDialog iDialog, CATNotification iNotification, 
                object iData) {
            // On Finish the typed workspace, the selected framework, the test name, the database
            // and the collaboration file are passed to execute, which reads the check boxes and
            // radio buttons itself.
            if (StringImpl.equals(this._Wizard.getPosition(), "Finish")) {
                this.execute(this._Workspace.getText(), this._FrameworkList.getSelection(), this._ODTName.getText(), this._ComboBox2.getSelection(), this._POComboBox.getSelection());
                return;
            }
            this._Wizard.moveNext();
            // The move comes first, so the skip check and the fill below act on the page now
            // reached.
            this.checkPageAvailability(true);
            string position = this._Wizard.getPosition();
            if (StringImpl.equals(position, "Framework")) {
                // A framework is a folder ending in ".tst" that holds an IdentityCard folder.
                File workspace = new File(this._Workspace.getText());
                string[] projects = workspace.list();
                java.util.Vector frameworks = new java.util.Vector();
                // list() returns null when the workspace is not a readable folder, which leaves
                // the framework list empty.
                for (int i = 0; projects != null && i < projects.Length; i++) {
                    if (StringImpl.endsWith(projects[i], ".tst") && new File(new File(workspace, projects[i]), "IdentityCard").isDirectory()) {
                        frameworks.addElement(projects[i]);
                    }
                }
                this._FrameworkList.setItems(frameworks.elements());
            }
            else if (StringImpl.equals(position, "Environment")) {
                this.fillEnvironment();
            }
            else if (StringImpl.equals(position, "Database")) {
                // The database list is built from the framework folder, so it is left as it was
                // when no framework is selected.
                if (this._FrameworkList.getSelection() != null) this.fillDBCombobox("");
            }
            else if (StringImpl.equals(position, "PO")) {
                this.fillPOCombobox();
            }
            else if (StringImpl.equals(position, "Finish")) {
                this.fillFinish();
            }
        }
        
        public virtual void onPrevious(CATDialog iDialog, CATNotification iNotification, 
                object iData) {
            this._Wizard.movePrevious();
            this.checkPageAvailability(false);
        }
        
        /// <summary>
        /// Lists the databases found in &lt;workspace&gt;/&lt;framework&gt;/FunctionTests/InputData
        /// and selects the given name unless it is empty. If that folder does not exist, list()
        /// returns null and nothing is listed.
        /// </summary>
        public virtual void fillDBCombobox(string name) {
            File workspace = new File(this._Workspace.getText());
            File framework = new File(workspace, this._FrameworkList.getSelection());
            File functionTests = new File(framework, "FunctionTests");
            File inputData = new File(functionTests, "InputData");
            string[] lFileList = inputData.list();
            java.util.Vector newList = new java.util.Vector();
            for (int i = 0; lFileList != null && i < lFileList.Length; i++) {
                // The 14 removed characters are the ".JSYSTEMDB.zip" suffix, so
                // "Sample.JSYSTEMDB.zip" is listed as "Sample"; execute adds the suffix back in
                // the script.
                if (StringImpl.endsWith(lFileList[i], ".JSYSTEMDB.zip")) {
                    newList.addElement(
                            StringImpl.substring(lFileList[i], 0, StringImpl.length(lFileList[i]) - 14));
                }
            }
            this._ComboBox2.setItems(newList.elements());
            if (!StringImpl.equals(name, "")) {
                this._ComboBox2.setSelection(name);
            }
        }
        
        /// <summary>
        /// Lists the collaboration files in InputData/PO. A missing folder lists nothing, as in
        /// fillDBCombobox.
        /// </summary>
        public virtual void fillPOCombobox() {
            File workspace = new File(this._Workspace.getText());
            File framework = new File(workspace, this._FrameworkList.getSelection());
            File functionTests = new File(framework, "FunctionTests");
            File inputData = new File(functionTests, "InputData");
            File poDir = new File(inputData, "PO");
            string[] lFileList = poDir.list();
            java.util.Vector newList = new java.util.Vector();
            for (int i = 0; lFileList != null && i < lFileList.Length; i++) {
                if (StringImpl.endsWith(lFileList[i], ".xml")) {
                    // The 4 removed characters are ".xml"; execute adds them back when it builds
                    // the copy line and the switch path.
                    newList.addElement(StringImpl.substring(lFileList[i], 0, StringImpl.length(lFileList[i]) - 4));
                }
            }
            this._POComboBox.setItems(newList.elements());
        }
        
        public virtual void fillFinish() {
            // Appends the test name to the label's first title, kept at the first call, so a later
            // visit shows the name once.
            if (this._finishTitle == null) {
                this._finishTitle = this._Label1.getTitle();
            }
            // The test name is shown as typed, before execute removes a trailing ".sh".
            this._Label1.setTitle(((new StringBuffer()).append(this._finishTitle).append(this._ODTName.getText())).ToString());
        }
        
        /// <summary>
        /// Proposes a workspace: the parent folder of the first entry in CATInstallPath. With ":"
        /// as path separator, "/w/inst:/other" is cut to "/w/inst" and the workspace becomes "/w";
        /// a separator at index 0 leaves the value uncut.
        /// </summary>
        public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData) {
            string installPath = this._Wizard.getSession().getEnv().getValue("CATInstallPath", "");
            if (StringImpl.indexOf(installPath, File.pathSeparator) > 0) {
                installPath = StringImpl.substring(installPath, 0, StringImpl.indexOf(installPath, File.pathSeparator));
            }
            File installDir = new File(installPath);
            this._Workspace.setText(StringImpl.toString(installDir.getParent()));
        }
        
        public virtual void onAddPO(CATDialog iDialog, CATNotification iNotification, 
                object iData) {
        }

        private void fillEnvironment() {
            if (this._envModel != null) {
                return;
            }
            this._envModel = new CATCreateRequestsODT.EnvironmentModel(this);
            this._EnvTable.setKeyModel(this._envModel);
        }
        
        public virtual void onSelectEnv(CATDialog iDialog, CATNotification iNotification, 
                object iData) {
            // Each click toggles the key, so a name is held at most once; ticking B and then A
            // yields "B,A" in the script.
            string key = ((CATCellActionNotification)iNotification).getSelection()._key;
            if (this._environment.contains(key)) {
                this._environment.removeElement(key);
            }
            else {
                this._environment.addElement(key);
            }
        }
        
        /// <summary>
        /// Writes &lt;name&gt;.sh into TestCases, switches the collaboration data into test mode
        /// when the PO box is ticked, opens a new command window and starts recording into
        /// InputData/&lt;name&gt;.script.
        /// </summary>
        private void execute(string iWorkspace, string iFramework, string iODTName, 
                string iDatabase, string iPO) {
            CATDocumentManager manager = CATDocumentManager.getDocumentManager(this._Wizard);
            // A name typed as "t1.sh" becomes "t1", so the script is t1.sh and the record
            // t1.script rather than t1.sh.sh.
            if (StringImpl.endsWith(iODTName, ".sh")) {
                iODTName = StringImpl.substring(iODTName, 0, StringImpl.length(iODTName) - 3);
            }
            File workspace = new File(iWorkspace);
            File framework = new File(workspace, iFramework);
            File functionTests = new File(framework, "FunctionTests");
            // Each mkdir creates one level and leaves an existing folder as it is, so parents are
            // made before children; the framework folder itself is not created here.
            functionTests.mkdir();
            File inputData = new File(functionTests, "InputData");
            inputData.mkdir();
            File testCases = new File(functionTests, "TestCases");
            testCases.mkdir();
            File poDir = new File(inputData, "PO");
            poDir.mkdir();
            // The script names the record without a folder, while the recorder below writes it
            // under InputData.
            string recordName = ((new StringBuffer(iODTName)).append(".script")).ToString();
            File odtRun = new File(testCases, ((new StringBuffer(iODTName)).append(".sh")).ToString());
            FileWriter fileWriter = new FileWriter(odtRun);
            fileWriter.write("# CATJDialog Record ODT - generated file\n");
            if (this._Remote.getState()) {
                fileWriter.write("SetOdtParam TYPE=WAS\n\n");
            }
            if (this._PO.getState()) {
                // With PO ticked the replay first copies the chosen file from $ADL_ODT_IN/PO to
                // $ADL_ODT_TMP/po.xml.
                fileWriter.write(
                        ((new StringBuffer("cp -rp $ADL_ODT_IN/PO/")).append(iPO).append(".xml $ADL_ODT_TMP/po.xml\n")).ToString());
            }
            fileWriter.write("CATJRunOdt");
            if ((this._environment != null) && (this._environment.size() > 0)) {
                fileWriter.write(" -DODTEnv=");
                for (int i = 0; i < this._environment.size(); i++) {
                    if (i > 0) {
                        fileWriter.write(",");
                    }
                    fileWriter.write((string)this._environment.elementAt(i));
                }
            }
            if (this._Database.getState()) {
                fileWriter.write(" -DdatabaseName=" + iDatabase + ".JSYSTEMDB.zip" );
            }
            if (this._PO.getState()) {
                // The user passed to the replay is the user ID of the current session.
                fileWriter.write(" -Duser=" + manager.getSession().getUserID() + "" );
            }
            fileWriter.write(" com.quavanex.catjsystem.catjsyadmin.CATRequestsReplay ");
            fileWriter.write(recordName );
            fileWriter.write("\n");
            fileWriter.close();
            
            CATPO catpo = manager.getSession().getPO();
            // Only a ticked PO box switches, as the replay does with po.xml.
            if (this._PO.getState()) {
                catpo.switchODTMode(poDir + File.separator + iPO + ".xml", manager.getSession().getEnv());
            }
            
            CATSessionManager sessionManager = CATSessionManager.getSessionManager(this._Wizard.getSession());
            // The window is opened before the recorder is built so that its name can be handed to
            // RecordChecker.
            CATDocumentManager controlWindow = sessionManager.newCommandWindow(null, true);
            // The wizard is unstacked with the same call onCancel makes.
            manager.unstack();
            File record = new File(inputData, recordName);

            // A null servlet list means only the control window's own html requests are left out.
            CATRequestsRecord.CATIRecordChecker checker = new CATCreateRequestsODT.RecordChecker(controlWindow.getName(), null);
            
            new CATRequestsRecord(manager.getSession(), 
                    record, true, checker);
            // The control window shows ODTRequestsControl and is given the name of the recorded
            // window's manager.
            controlWindow.activate("ODTRequestsControl", manager.getName());
        }
        
        public virtual void onCancel(CATDialog iDialog, CATNotification iNotification, 
                object iData) {
            CATDocumentManager.getDocumentManager(this._Wizard).unstack();
        }
        
        /// <summary>
        /// Decides for each request whether CATRequestsRecord keeps it.
        /// </summary>
        public class RecordChecker : CATRequestsRecord.CATIRecordChecker {
            
            private string _controlFrameName;
            
            private string[] _avoidServlets;
            
            public RecordChecker(string iControlFrameName, string[] iServlets) {
                this._controlFrameName = iControlFrameName;
                this._avoidServlets = iServlets;
            }
            
            public virtual bool record(string iServlet, string iPathInfo, CATServletRequest iRequest) {
                // Requests to the html servlet from the frame named as the control window are
                // dropped, so the control dialog is not recorded along with the test.
                if (StringImpl.equals(iServlet, "html") && StringImpl.equals(this._controlFrameName, iRequest.getParameter("JdgFrame"))) {
                    return false;
                }

                // Any servlet named in the list is dropped too; a null list drops nothing more.
                if (this._avoidServlets != null) {
                    for (int i = 0; i < this._avoidServlets.Length; i++) {
                        if (StringImpl.equals(this._avoidServlets[i], iServlet)) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
        
        /// <summary>
        /// Feeds the environment table two columns, the service name and its description.
        /// </summary>
        private class EnvironmentModel : CATKeyTableModel {
            
            private CATOdtInitManager _mgr;

            private string[] _names;

            private CATCreateRequestsODT _owner;
            
            /// <summary>
            /// Copies as many names as oKeys holds, starting at iFirst; _names is only set between
            /// start and stop.
            /// </summary>
            public override void getKeys(int iFirst, string[] oKeys) {
                global::System.Array.Copy(_names, iFirst, oKeys, 0, oKeys.Length);
            }
            
            public override string getCell(string iKey, int iColumn) {
                if (iColumn == 0) {
                    return iKey;
                }
                // A service without a description shows the table's "NoDesc" text, "no desc." by
                // default.
                string desc = _mgr.getInitServiceDescription(iKey);
                if (null == desc) {
                    desc = _owner._EnvTable.getNLS("NoDesc", "no desc.");
                }
                return desc;
            }
            
            public override int getColumnCount() {
                return 2;
            }

            public override string getColumnTitle(int iColumn) {
                if (iColumn == 0) {
                    return this._owner._EnvTable.getNLS("Name", "_name_");
                }
                return this._owner._EnvTable.getNLS("Description", "_desc_");
            }

            public override int getKeyCount() {
                return _names.Length;
            }

            public override int getType(string iKey, int iColumn) {
                if (iColumn == 0) {
                    return 2;
                }
                else {
                    return 0;
                }
            }

            /// <summary>
            /// Ignores the column and answers whether the name is in the owner's _environment list,
            /// which onSelectEnv toggles.
            /// </summary>
            public override bool getState(string iKey, int iColumn) {
                return _owner._environment.contains(iKey);
            }

            /// <summary>
            /// The names come from the CATJsyOdtInit server of the table's own session environment,
            /// not from iSession.
            /// </summary>
            public override void start(CATSession iSession) {
                _mgr = (CATOdtInitManager)CATServerManager
                            .getServer(this._owner._EnvTable.getSession().getEnv(),
                                    "CATJsyOdtInit");
                _names = _mgr.getInitServiceNames();
            }

            /// <summary>
            /// Clearing both means keys and cells are only served again after the next start.
            /// </summary>
            public override void stop(CATSession iSession) {
                _mgr = null;
                _names = null;
            }

            public EnvironmentModel(CATCreateRequestsODT iOwner) {
                this._owner = iOwner;
            }
        }
    }
}
