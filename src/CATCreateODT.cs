/*
 * Runs a step-by-step wizard that gathers a workspace, a framework, a mode and some options, then
 * writes a shell script for an ODT test and starts recording it. Each Next press moves the wizard
 * and then fills the new page from the file system or from server data. Previous only moves back,
 * so pages keep the lists they already had. movePage skips the Database and PO pages when their
 * boxes are unticked, and skips the Module and Package pages in the first mode. On the Finish
 * page, Next calls finish, which passes the selections to execute; execute creates the test
 * folders, writes the script, builds a CATRecord, hands it to the document manager and activates a
 * control window.
 */
namespace com.quavanex.catjsystem.catjsyadmin;

using System;
using com.ms.vjsharp.lang;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsyodt;
using com.quavanex.catjsystem.catjsypo;
using java.io;
using java.util;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

public partial class CATCreateODT:  CATUserDialog {
    public CATTextField _Workspace;
    public CATComboBox _Modes;
    public CATComboBox _FrameworkList;
    public CATComboBox _ModuleList;
    public CATComboBox _PackageList;
    public CATTextField _ODTName;
    public CATTextField _DatabaseName;
    public CATComboBox _DatabaseDriver;
    public CATCheckBox _Database;
    public CATCheckBox _PO;
    public CATComboBox _POComboBox;
    public CATTextField _POFileName;
    public CATLabel _Label1;
    public CATWizard _Wizard;
    public CATRadioButton _Local;
    public CATRadioButton _Remote;
    public CATCheckBox _ExternKeys;
    public CATCheckBox _ExternWidgetPaths;
    public CATTable _EnvTable;
    /// <summary>
    /// Created on the first visit to the Environment page and then kept, so later visits reuse the
    /// same table model.
    /// </summary>
    private EnvironmentModel _envModel;
    /// <summary>
    /// Names of the ticked environment services, in the order they were ticked, which is also their
    /// order in the script's -DODTEnv list. Both constructors create it, because the table model
    /// and onSelectEnv read it.
    /// </summary>
    private Vector _environment;
    private String _finishTitle;

    [com.ms.vjsharp.cor.InnerAttribute]
    [com.ms.vjsharp.cor.JavaFlags(34)]
    private class EnvironmentModel :  CATKeyTableModel {
        private CATOdtInitManager _mgr;
        private String[] _names;
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private CATCreateODT _owner;
        /// <summary>
        /// Copies oKeys.Length names starting at iFirst, so the caller sizes oKeys to the rows it
        /// wants; for example, iFirst 3 with a 5-slot array takes names 3 to 7.
        /// </summary>
        public override void getKeys(int iFirst, String[] oKeys) {
            java.lang.System.arraycopy(this._names, iFirst, oKeys, 0, oKeys.Length);
        }
        public override String getCell(String iKey, int iColumn) {
            if (iColumn == 0) return iKey;
            String desc = this._mgr.getInitServiceDescription(iKey);
            // A service without a description shows the localised NoDesc text instead of an empty
            // cell.
            if (desc == null) desc = this._owner._EnvTable.getNLS("NoDesc", "no desc.");
            return desc;
        }
        public override int getColumnCount() {
            return 2;
        }
        public override String getColumnTitle(int iColumn) {
            if (iColumn == 0) return this._owner._EnvTable.getNLS("Name", "_name_");
            return this._owner._EnvTable.getNLS("Description", "_desc_");
        }
        public override int getKeyCount() {
            return this._names.Length;
        }
        public override int getType(String iKey, int iColumn) {
            if (iColumn == 0) return 2;
            return 0;
        }
        public override bool getState(String iKey, int iColumn) {
            return this._owner._environment.contains(iKey);
        }
        public override void start(CATSession iSession) {
            // The manager is looked up under CATJsyOdtInit through the table's session
            // environment, and the names are fetched once per start, so getKeyCount and getKeys
            // only work between start and stop.
            this._mgr = (CATOdtInitManager) CATServerManager.getServer(this._owner._EnvTable.getSession().getEnv(), "CATJsyOdtInit");
            this._names = this._mgr.getInitServiceNames();
        }
        public override void stop(CATSession iSession) {
            this._mgr = null;
            this._names = null;
        }
        [com.ms.vjsharp.cor.JavaFlags(2)]
        public EnvironmentModel(CATCreateODT iOwner) {
            this._owner = iOwner;
        }
    }

    [com.ms.vjsharp.cor.JavaInterfaces("1;java/io/FilenameFilter;")]
    [com.ms.vjsharp.cor.JavaFlags(44)]
    public class ModulesFilter:  FilenameFilter {
        /// <summary>
        /// Accepts only entries that end in .mj and are folders; a plain file named x.mj is
        /// refused.
        /// </summary>
        public virtual bool accept(File dir, String name) {
            if (!StringImpl.endsWith(name, ".mj")) return false;
            return new File(dir, name).isDirectory();
        }
        [com.ms.vjsharp.cor.JavaFlags(4)]
        public ModulesFilter() {
        }
    }

    [com.ms.vjsharp.cor.JavaInterfaces("1;java/io/FilenameFilter;")]
    [com.ms.vjsharp.cor.JavaFlags(44)]
    public class DirsFilter:  FilenameFilter {
        public virtual bool accept(File dir, String name) {
            return new File(dir, name).isDirectory();
        }
        [com.ms.vjsharp.cor.JavaFlags(4)]
        public DirsFilter() {
        }
    }

    public CATCreateODT(CATDialog iParent, String iName):  base(iParent, iName, "CreateODT2") {
        this._environment = new Vector();
    }
    public CATCreateODT() {
        this._environment = new Vector();
    }
    public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, Object iData) {
        this.initPage();
    }
    public virtual void onCancel(CATDialog iDialog, CATNotification iNotification, Object iData) {
        // Cancel only unstacks the wizard's document, and no file is written.
        CATDocumentManager.getDocumentManager(this._Wizard).unstack();
    }
    /// <summary>
    /// initPage runs after the move, so it fills whichever page movePage landed on, including one
    /// reached by skipping.
    /// </summary>
    public virtual void onNext(CATDialog iDialog, CATNotification iNotification, Object iData) {
        this.movePage(true);
        this.initPage();
    }
    /// <summary>
    /// No initPage call here, so a page shown again keeps the items it got when it was reached
    /// going forward.
    /// </summary>
    public virtual void onPrevious(CATDialog iDialog, CATNotification iNotification, Object iData) {
        this.movePage(false);
    }
    private void initPage() {
        if (StringImpl.equals(this._Wizard.getPosition(), "Workspace")) {
            System.String installPath = this._Wizard.getSession().getEnv().getValue("CATInstallPath", "");
            // Keeps only the first entry of a path list. For example, with ':' as the separator,
            // "/a/ws/inst:/b" becomes "/a/ws/inst", and the proposed workspace is its parent
            // "/a/ws". A separator at index 0 is not trimmed.
            if (StringImpl.indexOf(installPath, File.pathSeparator) > 0) installPath = StringImpl.substring(installPath, 0, StringImpl.indexOf(installPath, File.pathSeparator));
            java.io.File fInstall = new File(installPath);
            this._Workspace.setText(StringImpl.toString(fInstall.getParent()));
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "Framework")) {
            java.io.File fWorkspace = new File(this._Workspace.getText());
            // list returns null when the workspace is not a readable folder, and the loop
            // condition treats that as no projects.
            System.String[] projects = fWorkspace.list();
            Vector frameworks = new Vector();
            for (int i = 0; projects != null && i < projects.Length; i++) {
                if (!StringImpl.endsWith(projects[i], ".tst")) continue;
                java.io.File fProject = new File(fWorkspace, projects[i]);
                if (!fProject.isDirectory()) continue;
                // A framework is a .tst folder that holds an IdentityCard folder; other .tst
                // entries are left out.
                if (new File(fProject, "IdentityCard").isDirectory()) frameworks.addElement(projects[i]);
            }
            this._FrameworkList.setItems(frameworks.elements());
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "ODT")) {
            // Index 0 is the script mode, and movePage and execute both test for index 0, so this
            // order must match them.
            this._Modes.setItemList(new String[]{"JDR Script", "Java Program"});
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "Module")) {
            File fFramework = new File(new File(this._Workspace.getText()), this._FrameworkList.getSelection());
            System.String[] modules = fFramework.list(new ModulesFilter());
            this._ModuleList.setItems(modules);
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "Package")) {
            File fSrcRootDir = new File(this._Workspace.getText() + File.separator + this._FrameworkList.getSelection() + File.separator + this._ModuleList.getSelection() + File.separator + "src");
            // The list is cleared first because fillPackages only adds items and this page can be
            // entered again.
            this._PackageList.setItems(new String[0]);
            this.fillPackages(fSrcRootDir, null);
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "Environment")) {
            if (this._envModel != null) return ;
            this._envModel = new EnvironmentModel(this);
            this._EnvTable.setKeyModel(this._envModel);
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "Database")) {
            // The database list is built from the framework path, so it is filled only once a
            // framework is selected.
            if (this._FrameworkList.getSelection() != null) this.fillDBCombobox("");
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "PO")) {
            File fFramework = new File(new File(this._Workspace.getText()), this._FrameworkList.getSelection());
            File functionTests = new File(fFramework, "FunctionTests");
            File inputData = new File(functionTests, "InputData");
            File poDir = new File(inputData, "PO");
            System.String[] poFiles = poDir.list();
            Vector poNames = new Vector();
            // Offers PO files without their .xml suffix, so "admin.xml" becomes "admin"; execute
            // appends .xml again.
            for (int i = 0; poFiles != null && i < poFiles.Length; i++) if (StringImpl.endsWith(poFiles[i], ".xml")) poNames.addElement(StringImpl.substring(poFiles[i], 0, StringImpl.length(poFiles[i]) - 4));
            this._POComboBox.setItems(poNames.elements());
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "Finish")) {
            // The layout's title is kept at the first visit, so the name is appended to it once.
            if (this._finishTitle == null) this._finishTitle = this._Label1.getTitle();
            this._Label1.setTitle(this._finishTitle + this._ODTName.getText());
        }
    }
    private void movePage(bool iMoveNext) {
        if (iMoveNext) {
            // Next on the last page runs the creation instead of moving.
            if (StringImpl.equals(this._Wizard.getPosition(), "Finish")) {
                this.finish();
                return ;
            }
            this._Wizard.moveNext();
        }
        else this._Wizard.movePrevious();
        // A page that does not apply is passed over by calling movePage again in the same
        // direction, and this repeats until a page that applies is reached. For example, in the
        // first mode both Module and Package are stepped over.
        if (StringImpl.equals(this._Wizard.getPosition(), "Database")) {
            if (!this._Database.getState()) this.movePage(iMoveNext);
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "PO")) {
            if (!this._PO.getState()) this.movePage(iMoveNext);
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "Module")) {
            if (this._Modes.getSelectionIndex() == 0) this.movePage(iMoveNext);
        }
        else if (StringImpl.equals(this._Wizard.getPosition(), "Package")) if (this._Modes.getSelectionIndex() == 0) this.movePage(iMoveNext);
    }
    private void finish() {
        // The combo boxes show names without their suffixes; execute adds them back.
        try {
            this.execute(this._Modes.getSelectionIndex(), this._Workspace.getText(), this._FrameworkList.getSelection(), this._ModuleList.getSelection(), this._PackageList.getSelection(), this._ODTName.getText(), this._DatabaseDriver.getSelection(), this._POComboBox.getSelection());
        }
        catch (IOException e) {
            e.printStackTrace();
        }
    }
    private void fillPackages(File srcRootDir, System.String iSubDir) {
        // iSubDir is the path relative to the src root, and it is null for the root itself.
        File dir = iSubDir != null ? new File(srcRootDir + File.separator + iSubDir) : srcRootDir;
        System.String[] packs = dir.list(new DirsFilter());
        // Only leaf folders become packages, written with dots. For example, "com/x/y" becomes
        // "com.x.y". A src root that is missing or has no subfolders adds nothing.
        if (packs == null || packs.Length == 0) {
            if (iSubDir != null) this._PackageList.addItem(StringImpl.replace(iSubDir, File.separatorChar, '.'));
        }
        else {
            for (int i = 0; i < packs.Length; i++) {
                // Each subfolder extends the relative path, so a leaf's dotted name is built from
                // every folder between it and the root.
                this.fillPackages(srcRootDir, iSubDir != null ? iSubDir + File.separator + packs[i] : packs[i]);
            }
        }
    }
    private void fillDBCombobox(System.String name) {
        File fFramework = new File(new File(this._Workspace.getText()), this._FrameworkList.getSelection());
        File functionTests = new File(fFramework, "FunctionTests");
        File inputData = new File(functionTests, "InputData");
        System.String[] dbFiles = inputData.list();
        Vector databases = new Vector();
        // The suffix ".JSYSTEMDB.zip" has 14 characters, so "Sales.JSYSTEMDB.zip" shows as
        // "Sales"; execute adds the suffix back for -DdatabaseName.
        for (int i = 0; dbFiles != null && i < dbFiles.Length; i++) if (StringImpl.endsWith(dbFiles[i], ".JSYSTEMDB.zip")) databases.addElement(StringImpl.substring(dbFiles[i], 0, StringImpl.length(dbFiles[i]) - 14));
        this._DatabaseDriver.setItems(databases.elements());
        // An empty name leaves the new list with no chosen entry.
        if (!StringImpl.equals(name, "")) this._DatabaseDriver.setSelection(name);
    }
    public virtual void onAddPO(CATDialog iDialog, CATNotification iNotification, Object iData) {
    }
    public virtual void onSelectEnv(CATDialog iDialog, CATNotification iNotification, Object iData) {
        // A cell action toggles the row's key: a name already chosen is removed and any other name
        // is added, and getState then shows the change in the table.
        System.String env = ((CATCellActionNotification) iNotification).getSelection()._key;
        if (this._environment.contains(env)) this._environment.removeElement(env); else this._environment.addElement(env);
    }
    [com.ms.vjsharp.cor.JavaThrownExceptions("1;java/io/IOException;")]
    private void execute(int iMode, System.String iWorkspace, System.String iFramework, System.String iModule, System.String iPackage, System.String iODTName, System.String iDatabase, System.String iPO) {
        CATDocumentManager documentManager = CATDocumentManager.getDocumentManager(this._Wizard);
        // A trailing .sh is dropped, so the name "T.sh" gives the files T.sh, T.jdr or T.java
        // rather than T.sh.sh.
        if (StringImpl.endsWith(iODTName, ".sh")) iODTName = StringImpl.substring(iODTName, 0, StringImpl.length(iODTName) - 3);
        File fFramework = new File(new File(iWorkspace), iFramework);
        File functionTests = new File(fFramework, "FunctionTests");
        // mkdir makes only one level and leaves an existing folder alone, so the folders are made
        // parent first; the framework folder itself must already exist.
        functionTests.mkdir();
        File inputData = new File(functionTests, "InputData");
        inputData.mkdir();
        File testCases = new File(functionTests, "TestCases");
        testCases.mkdir();
        File poDir = new File(inputData, "PO");
        poDir.mkdir();
        File fScript = new File(testCases, iODTName + ".sh");
        // FileWriter replaces any script with the same name, and a failed write throws IOException
        // up to finish.
        FileWriter writer = new FileWriter(fScript);
        writer.write("# CATJDialog Record ODT - generated file\n");
        if (this._Remote.getState()) writer.write("SetOdtParam TYPE=WAS\n\n");
        if (this._PO.getState()) writer.write("cp -rp $ADL_ODT_IN/PO/" + iPO + ".xml $ADL_ODT_TMP/po.xml\n");
        writer.write("CATJRunOdt");
        // Everything is written as a single command line. For example, services A and B, database
        // Sales and the first mode with name T give CATJRunOdt -DODTEnv=A,B
        // -DdatabaseName=Sales.JSYSTEMDB.zip, followed by the CATReplay class and T.jdr.
        if (this._environment != null && this._environment.size() > 0) {
            writer.write(" -DODTEnv=");
            {
                for (int i = 0; i < this._environment.size(); i++) {
                    if (i > 0) writer.write(",");
                    writer.write((String) this._environment.elementAt(i));
                }
            }
        }
        if (this._Database.getState()) writer.write(" -DdatabaseName=" + iDatabase + ".JSYSTEMDB.zip");
        if (this._PO.getState()) writer.write(" -Duser=" + documentManager.getSession().getUserID());
        CATRecord record = null;
        // In the first mode the script replays a .jdr file kept in InputData, and the record
        // targets that same file.
        if (iMode == 0) {
            System.String jdrFile = iODTName + ".jdr";
            writer.write(" com.quavanex.catjdialog.CATReplay ");
            writer.write(jdrFile);
            File jdr = new File(inputData, jdrFile);
            record = new CATRecord(jdr, this._ExternWidgetPaths.getState(), this._ExternKeys.getState(), false);
        }
        else {
            // In the other mode the script runs the class built from the package and the name. For
            // package com.x and name T that is com.x.T, and the record targets
            // <framework>/<module>/src/com/x/T.java.
            System.String className = iPackage + "." + iODTName;
            writer.write(" ");
            writer.write(className);
            System.String javaFile = fFramework.getPath() + File.separator + iModule + File.separator + "src" + File.separator + StringImpl.replace(iPackage, '.', File.separatorChar) + File.separator + iODTName + ".java";
            record = new CATRecord(iODTName, iPackage, new File(javaFile), inputData, this._ExternWidgetPaths.getState(), this._ExternKeys.getState(), false);
        }
        writer.write("\n");
        writer.close();
        CATPO po = documentManager.getSession().getPO();
        documentManager.getSession().getEnv();
        // Only a ticked PO box switches to the chosen file, as the replay does with po.xml.
        if (this._PO.getState()) po.switchODTMode(poDir + File.separator + iPO + ".xml", documentManager.getSession().getEnv());
        CATSessionManager sessionManager = CATSessionManager.getSessionManager(this._Wizard.getSession());
        CATDocumentManager controlWindow = sessionManager.newCommandWindow(null, true);
        // The document name is read while the wizard is still stacked, and it decides whether the
        // portal or the plain control page is activated.
        System.String document = CATDocumentManager.getDocument(this._Wizard);
        documentManager.unstack();
        // The record is set on the same document manager whose name is passed to the control page.
        documentManager._internalSetRecordSupport(record);
        if (document != null && StringImpl.equals(document, "portal")) controlWindow.activate("ODTPortalControl", documentManager.getName()); else controlWindow.activate("ODTControl", documentManager.getName());
    }
}
