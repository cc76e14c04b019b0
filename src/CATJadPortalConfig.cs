namespace com.quavanex.catjsystem.catjsyadmin
{
    using System;
    using com.quavanex.catjdialog;
    using com.quavanex.catjdialog.catjdgworkplace;
    using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

    /// <summary>
    /// Panel to deploy automatically workplaces setting
    /// the relevant preferences.
    /// </summary>
    public class CATJadPortalConfig : CATUserDialog
    {
        private CATWorkplaceServices _workplaceServices = null;    // Workplace service provider
        private CATConfigEAppServer eAppConfig = null;
        private CATConfigWPSServer WPSConfig = null;
        private CATWorkplaceWPS WPSGen = null;            // Object to generate the workplaces

        public CATJadWorkplaceList _modWkp;          // Table model of Workplaces
        public CATTable _lstWkp;              // All the available Workplaces
        public CATTextField _txtFWPSServer;
        public CATTextField _txtFWPSPath;
        public CATTextField _txtFWPSUsr;
        public CATTextField _txtFWPSPwd;
        public CATTextField _txtFResultOutput;
        // eAppServer config.
        public CATTextField _txtFAppPort;
        public CATTextField _txtFAppURLRoot;
        public CATTextField _txtFAppHostname;

        private static CATTrace _trace = CATTrace.getTrace("CATTraceJadWkp", "ENVD_Utils");

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="iParent">the parent of the dialog</param>
        /// <param name="iName">the name of the dialog</param>
        public CATJadPortalConfig(CATDialog iParent, string iName)
            : base(iParent, iName, "PortalConfig")
        {
            _modWkp = new CATJadWorkplaceList(); // Will be updated with onCreate notification
        }

        /// <summary>
        /// Empty constructor.
        /// Should not be used anywhere.
        /// </summary>
        public CATJadPortalConfig()
        {
            _modWkp = new CATJadWorkplaceList();
        }

        public virtual void selectCell(CATDialog iDialog, CATNotification iNotification, object iData)
        {
        }

        /// <summary>
        /// Callback on create
        /// </summary>
        /// <param name="iDialog">the dialog on which the notification has been posted</param>
        /// <param name="iNotification">a notification whose current type is: Create</param>
        /// <param name="iData">associated notification data</param>
        public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // The CATEnableIFrame environment value defaults to "0" when unset, so the panel runs
            // only when iframe mode is explicitly enabled; surrounding whitespace is ignored.
            string redir = iDialog.getSession().getEnv().getValue("CATEnableIFrame", "0");
            if ((redir.Trim()).Equals("0"))
            {
                // close dialogs in case of iframe mode disabled
                CATDocumentManager.getDocumentManager(iDialog).unstack();
                CATDocumentManager.getDocumentManager(iDialog).MessageBox("Command disabled", "IFrame mode is desactivated", 2);
                // stop here
                return;
            }

            this._workplaceServices = new CATWorkplaceServices();
            CATSession session = iDialog.getSession();
            // The service must be initialised before any profile, temp path or workplace list is
            // read from it.
            this._workplaceServices.initConfig(session, "CATJadPortalConfig", 0);
            this.eAppConfig = this._workplaceServices.geteAppServerProfile();
            this.WPSGen = new CATWorkplaceWPS(session);
            this.WPSConfig = this.WPSGen.getWPSConfig();
            String ResultOutput = this._workplaceServices.getTempRepPath();
            // Fields are filled before the workplace list so the server settings still appear when
            // there are no workplaces.
            this.initFields(this.WPSConfig, this.eAppConfig, ResultOutput);

            CATWorkplaceProfile[] wpList = this._workplaceServices.getWorkplaceProfile();
            // List of workplaces to be generated
            String[] colTitles ={ "Title", "Information" };
            this._modWkp.setColumnTitles(colTitles);
            // With no workplace profiles the table keeps only its column titles; no keys are
            // selected and no key model is attached.
            if (wpList == null)
            {
                return;
            }
            int nbCols = colTitles.Length;
            int nbLines = wpList.Length;
            // The values are stored row by row in one flat array: with 3 workplaces and 2 columns,
            // row 1 fills indexes 2 and 3.
            String[] hData = new String[nbLines * nbCols];
            int cv;
            for (cv = 0; cv < nbLines; cv++)
            {
                int index = cv * nbCols;
                hData[index + 0] = wpList[cv].getName(0);
                hData[index + 1] = wpList[cv].getLongHelp();
            }
            this._modWkp.setColumnValues(hData, nbCols);
            String[] defsel = new String[nbLines];
            for (cv = 0; cv < nbLines; cv++)
            {
                // Keys are prefKey followed by the row index, the same form onDeployActivated
                // tests, so every workplace starts selected; the two must stay in step.
                defsel[cv] = CATJadWorkplaceList.prefKey + cv;
            } // DO NOT LOCALIZE
            this._lstWkp.setSelectedKeys(defsel);
            this._lstWkp.setSelectionMode(1);
            // The model is attached after the selection and selection mode are set.
            this._lstWkp.setKeyModel(this._modWkp);
        }

        /// <summary>
        /// Callback on close
        /// </summary>
        /// <param name="iDialog">the dialog on which the notification has been posted</param>
        /// <param name="iNotification">a notification whose current type is: Close</param>
        /// <param name="iData">associated notification data</param>
        public virtual void onClose(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // Be sure the admin dialog will close everything
            // No stack will leave the Admin CommandCellApp
            CATDocumentManager.getDocumentManager(iDialog).unstack();
        }

        //---------------------------------------------------------------------------------------------------
        private void initFields(CATConfigWPSServer wpsc, CATConfigEAppServer eapp, String ResultOutput)
        {
            this._txtFWPSServer.setText(wpsc.Server);
            this._txtFWPSPath.setText(wpsc.getBinPath());
            this._txtFWPSUsr.setText(wpsc.UsrAdmin);
            this._txtFWPSPwd.setText(wpsc.PwdAdmin);
            this._txtFResultOutput.setText(ResultOutput);
            this._txtFAppHostname.setText(eapp.Server);
            // A port of 0 is shown as an empty field; onDeployActivated maps an empty field back
            // to 0.
            if (eapp.Port == 0)
            {
                this._txtFAppPort.setText("");
            }
            else
            {
                this._txtFAppPort.setText(eapp.Port.ToString());
            }
            this._txtFAppURLRoot.setText(eapp.URLRoot);
            // Keeping the passed objects lets initParameters swap in fresh configs that the deploy
            // step then writes to.
            this.WPSConfig = wpsc;
            this.eAppConfig = eapp;
        }

        //---------------------------------------------------------------------------------------------------
        public virtual void onDeployActivated(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            bool status = true;
            String valueWPSServ = this._txtFWPSServer.getText();
            String valueWPSPath = this._txtFWPSPath.getText();
            String valueWPSUsr = this._txtFWPSUsr.getText();
            String valueWPSPwd = this._txtFWPSPwd.getText();
            String valueResultOutput = this._txtFResultOutput.getText();
            String valueAppHostName = this._txtFAppHostname.getText();
            String valueAppURLRoot = this._txtFAppURLRoot.getText();
            // A leading slash is forced, so "portal" becomes "/portal" while "/portal" is kept; an
            // empty root becomes "/".
            if (valueAppURLRoot.IndexOf("/") != 0)
            {
                valueAppURLRoot = "/" + valueAppURLRoot;
            }
            String valueAppPort = this._txtFAppPort.getText();
            // The profile list is read again here, so row index cv must still match the order
            // shown in onCreate.
            // With no profile list, as onCreate allows, there is no workplace to mark.
            CATWorkplaceProfile[] prof = this._workplaceServices.getWorkplaceProfile();
            int nbWorkplaces = (prof == null) ? 0 : prof.Length;
            // Setting workplaces preferences
            for (int cv = 0; cv < nbWorkplaces; cv++)
            {
                // Workplaces whose row is not selected get ShowFlg false, so only selected ones
                // are deployed as shown.
                if (!(this._lstWkp.isKeySelected(CATJadWorkplaceList.prefKey + cv)))
                {
                    prof[cv].ShowFlg = false;
                }
                else
                {
                    prof[cv].ShowFlg = true;
                }
            }
            this._workplaceServices.POUT("Run workplace builder...");
            this._workplaceServices.Dump();
            // WPS configuration
            this.eAppConfig.Server = valueAppHostName;
            this.eAppConfig.URLRoot = valueAppURLRoot;
            if ((valueAppPort != null) && (String.Compare(valueAppPort, "") != 0))
            {
                // Any non-empty text that is not an integer makes Convert.ToInt32 throw, and the
                // deploy stops before anything is generated.
                this.eAppConfig.Port = System.Convert.ToInt32(valueAppPort);
            }
            else
            {
                this.eAppConfig.Port = 0;
            }
            // The application server settings and result output path are written before the WPS
            // settings and generation.
            this._workplaceServices.updateAppConfig(this.eAppConfig, valueResultOutput);
            this.WPSConfig.Server = valueWPSServ;
            this.WPSConfig.setBinPath(valueWPSPath);
            this.WPSConfig.UsrAdmin = valueWPSUsr;
            this.WPSConfig.PwdAdmin = valueWPSPwd;
            // The generator gets the edited WPS settings before it runs, so the values typed in
            // the panel are the ones used.
            this.WPSGen.setWPSConfig(this.WPSConfig);
            this._workplaceServices.flushOutput();
            this.WPSGen.generateWPSWorkplaces(this._workplaceServices, 0L);
            // The extra V5 generation runs only when the CATTraceJadWkp trace is active, since
            // status is always true.
            if ((_trace.isActivated()) == status)
            {
                new CATWorkplaceV5().generateV5Workplaces(this._workplaceServices);
            }
            this._workplaceServices.POUT("End of job");
            java.lang.StringBuffer results = this._workplaceServices.getResults();
            int length = results.length();
            char[] chars = new char[length];
            results.getChars(0, length, chars, 0);
            String resultText = new String(chars);
            // The collected results are hex-encoded before being passed as the parameter of the
            // result panel.
            String encodedResults = CATUtilities.encodeToHexString(resultText);
            CATDocumentManager.getDocumentManager(iDialog).activate("CATJadWkpGenResult", encodedResults);
        }

        //---------------------------------------------------------------------------------------------------
        public virtual void initParameters(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // Resets the panel to a new default WPS config and a new application server profile
            // for this session.
            this.WPSConfig = new CATConfigWPSServer();
            this.eAppConfig = new CATConfigEAppServer(iDialog.getSession(), "CATJadPortalConfig");

            String ResultOutput = "C:\\tmp";
            this.initFields(this.WPSConfig, this.eAppConfig, ResultOutput);
        }
    }
}
