/*
 * Builds the XML documents needed to deploy dialog commands as portlets. The single public method,
 * getDeployment, loads command descriptions from a CATCommandDescriptionServer. For every command
 * that has a "Portlet" property, it writes one portlet entry in one of two descriptor layouts,
 * chosen by the portletapi value. When requested, it also builds a portal "request" document that
 * registers the WAR file, optionally the skin and theme, and access-control roles. The three
 * private helpers build small name/value child nodes. setWPMachineName stores a static host name
 * that later getDeployment calls read when they add the proxy URL parameter.
 */
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsyxmlapp;


namespace com.quavanex.catjsystem.catjsyadmin
{
    /// <summary>
    /// Holds only static members, so the host name set through setWPMachineName is shared by every
    /// caller in the process.
    /// </summary>
    public class CATWPDeployment
    {
        /// <summary>
        /// Written as the portlet-app-name content in the IBM_PORTLET_API branch, both on the
        /// abstract application and on each concrete application.
        /// </summary>
        private const System.String APPLICATION_NAME = "ENOVIA Application";
        private const System.String GENERIC_PORTLET_ID = "JDialogApp";
        /// <summary>
        /// Serves as the uid of the abstract portlet application, the href anchor into
        /// WEB-INF/web.xml, and the base of each numbered concrete uid.
        /// </summary>
        private const System.String IBM_PORTLET_CLASS = "com.quavanex.catjdialogwps.catjportletres.JDialogGenericPortlet";
        /// <summary>
        /// Serves as the application id, the portlet-class of every portlet, and, with ".webmod"
        /// appended, the web-app uid in the deployment request.
        /// </summary>
        private const System.String JSR168_PORTLET_CLASS = "com.quavanex.catjdialogwps.catjportletres.JDialogJSR168Portlet";
        
        /// <summary>
        /// Accepted values of getDeployment's portletapi argument. Any other value skips both
        /// branches, so the first element of the returned array stays null.
        /// </summary>
        private const System.Int32 IBM_PORTLET_API = 1;
        private const System.Int32 JSR168_PORTLET_API = 2;

        /// <summary>
        /// Null until setWPMachineName is called. While it is null, the JSR 168 branch writes no
        /// proxy.servlet.url init-param.
        /// </summary>
        private static System.String WP_MACHINE_NAME;

        /// <summary>
        /// Returns a three-element array: the portlet descriptor root, the deployment request root,
        /// and the "url" node holding the WAR file location. The second and third elements are null
        /// when mkXMLAccess is false. The first element is null when portletapi matches neither
        /// constant. locales must be non-null once any command has a Portlet property, because both
        /// branches read locales.Length inside the command loop.
        /// </summary>
        public static CATXMLNode[] getDeployment(System.String concatenation,
                                                 System.String environmentName,
                                                 System.String defLocale,
                                                 System.String[] locales,
                                                 System.String warOutput,
												 System.Boolean mkXMLAccess,
												 System.Boolean installTheme,
                                                 System.Int32 portletapi)
        {
            // The xml_Theme, xml_Locale and xml_Title variables declared here are reused as
            // scratch holders for many unrelated elements. Reassigning one after addNode leaves
            // the earlier node attached to its parent, so each reuse starts a new element.
            CATXMLNode xml_Resp = null;
            CATXMLNode xml_Deployment=null;
            CATXMLNode xml_WarFile=null;
            CATXMLNode xml_Theme=null;
            CATCommandDescriptionServer aDesc = new CATCommandDescriptionServer();
            
            // The descriptor must be initialised from the concatenation string before any of the
            // command queries below; all command names, properties and texts come from it.
            aDesc.init( concatenation );
            
            CATXMLNode xml_Locale=null;
            CATXMLNode xml_Title=null;
			CATXMLNode xml_PagesNode = null;
            CATXMLNode xml_WebApp = null;
            
			// Builds the update request rooted at "request", with a "portal" locate node. Later
			// code adds the skin, the theme and the web-app under that portal node.
			if (mkXMLAccess) {
				xml_Deployment = new CATXMLNode("request");
				xml_Deployment.setAttr("type", "update");
				xml_Deployment.setAttr("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
				xml_Deployment.setAttr("xsi:noNamespaceSchemaLocation", "PortalConfig_1.2.xsd");
				xml_PagesNode = new CATXMLNode("portal");
				xml_PagesNode.setAttr("action", "locate");
				xml_Deployment.addNode(xml_PagesNode);
				// Theme installation is honoured only inside the mkXMLAccess block. The skin and
				// the theme each get an English "localedata" title. The theme names the skin's
				// uniquename as its defaultskinref, so the two values must stay equal.
				if (installTheme) {
					xml_Theme = new CATXMLNode("skin");
					xml_Theme.setAttr("action", "update");
					xml_Theme.setAttr("active", "true");
					xml_Theme.setAttr("uniquename", "wps.ENOVIA_skin_ref");
					xml_Theme.setAttr("objectid", "wps.ENOVIA_skin_ref");
					xml_Theme.setAttr("resourceroot", "ENOVIA");
					xml_Locale = new CATXMLNode("localedata");
					xml_Locale.setAttr("locale", "en");
					xml_Title = new CATXMLNode("title");
					xml_Title.setContent("ENOVIA");
					xml_Locale.addChild(xml_Title);
					xml_Theme.addChild(xml_Locale);
					xml_PagesNode.addNode(xml_Theme);
					// xml_Theme is reassigned only after the skin has been attached to the portal
					// node, so the skin element is kept.
					xml_Theme = new CATXMLNode("theme");
					xml_Theme.setAttr("action", "update");
					xml_Theme.setAttr("active", "true");
					xml_Theme.setAttr("defaultskinref", "wps.ENOVIA_skin_ref");
					xml_Theme.setAttr("uniquename", "wps.ENOVIA_theme_ref");
					xml_Theme.setAttr("objectid", "wps.ENOVIA_theme_ref");
					xml_Theme.setAttr("resourceroot", "ENOVIA");
					xml_Locale = new CATXMLNode("localedata");
					xml_Locale.setAttr("locale", "en");
					xml_Title = new CATXMLNode("title");
					xml_Title.setContent("ENOVIA");
					xml_Locale.addChild(xml_Title);
					xml_Theme.addChild(xml_Locale);
					xml_PagesNode.addNode(xml_Theme);
				}
                // The web-app is added to the portal before its attributes are set. This order is
                // harmless because the same node object is modified afterwards. Its uid is set
                // later by whichever API branch runs.
                xml_WebApp = new CATXMLNode("web-app");
                xml_PagesNode.addNode(xml_WebApp);
				xml_WebApp.setAttr("action", "update");
				xml_WebApp.setAttr("active", "true");
                xml_WarFile = new CATXMLNode("url");
				xml_WarFile.setContent("file:///" + new System.IO.FileInfo(warOutput).FullName.Replace('\\', '/'));
				xml_WebApp.addNode(xml_WarFile);
			}

            // Builds a "portlet-app-def" holding one abstract "portlet-app" with a single generic
            // portlet. After it comes one "concrete-portlet-app" per command that is marked as a
            // portlet.
            if(portletapi == IBM_PORTLET_API)
            {
                xml_Resp = new CATXMLNode("portlet-app-def");
                CATXMLNode xml_Portlets = new CATXMLNode("portlet-app");
                xml_Resp.addNode(xml_Portlets);
                xml_Portlets.setAttr("uid", IBM_PORTLET_CLASS);
				// xml_Deployment being non-null means mkXMLAccess was true, so xml_WebApp was also
				// created.
				if (xml_Deployment != null) xml_WebApp.setAttr("uid", IBM_PORTLET_CLASS);
                xml_Portlets.setAttr("major-version", "1");
                xml_Portlets.setAttr("minor-version", "0");
                xml_Theme = new CATXMLNode("portlet-app-name");
                xml_Theme.setFirstContent(APPLICATION_NAME);
                xml_Portlets.addNode(xml_Theme);

                // The one abstract portlet that every concrete portlet below points to through
                // href "#" + GENERIC_PORTLET_ID. It declares no caching (expires 0, not shared),
                // maximized and minimized states, and HTML markup with a view mode.
                CATXMLNode xml_GenericPortlet = new CATXMLNode("portlet");
                xml_GenericPortlet.setAttr("id", GENERIC_PORTLET_ID);
                xml_GenericPortlet.setAttr("href", "WEB-INF/web.xml#" + IBM_PORTLET_CLASS);
                xml_GenericPortlet.setAttr("major-version", "1");
                xml_GenericPortlet.setAttr("minor-version", "0");
                xml_Portlets.addNode(xml_GenericPortlet);
                xml_Theme = new CATXMLNode("portlet-name");
                xml_Theme.setFirstContent(GENERIC_PORTLET_ID);
                xml_GenericPortlet.addNode(xml_Theme);
                xml_Theme = new CATXMLNode("cache");
                xml_GenericPortlet.addNode(xml_Theme);
                xml_Locale = new CATXMLNode("expires");
                xml_Locale.setFirstContent("0");
                xml_Theme.addNode(xml_Locale);
                xml_Locale = new CATXMLNode("shared");
                xml_Locale.setFirstContent("NO");
                xml_Theme.addNode(xml_Locale);
                xml_Theme = new CATXMLNode("allows");
                xml_GenericPortlet.addNode(xml_Theme);
                xml_Locale = new CATXMLNode("maximized");
                xml_Theme.addNode(xml_Locale);
                xml_Locale = new CATXMLNode("minimized");
                xml_Theme.addNode(xml_Locale);
                xml_Theme = new CATXMLNode("supports");
                xml_GenericPortlet.addNode(xml_Theme);
                xml_Locale = new CATXMLNode("markup");
                xml_Locale.setAttr("name", "html");
                xml_Theme.addNode(xml_Locale);
                xml_Title = new CATXMLNode("view");
                xml_Locale.addNode(xml_Title);
                
                // Both null arguments are passed straight through. Every command in the returned
                // list is then filtered by its own "Portlet" property.
                System.String[] commands = aDesc.getAllCommandsWithInfo( null, null );

                for (System.Int32 i = 0; i < commands.Length; ++i)
                {
                    System.String lPortlet = aDesc.getCommandProperty( null,
                                                             commands[i],
                                                             "Portlet" );
                    // Commands without a "Portlet" property produce no descriptor or deployment
                    // entries.
                    if (null == lPortlet)
                    {
                        continue;
                    }
                    // The suffix uses the loop index over all commands, including skipped ones, so
                    // uids can have gaps. For example, with commands A (no Portlet) and B
                    // (Portlet), B gets the uid IBM_PORTLET_CLASS + ".2" and no ".1" exists.
                    System.String ibmClass = IBM_PORTLET_CLASS + "." + (i + 1);
                    CATXMLNode xml_App = new CATXMLNode("concrete-portlet-app");
                    xml_App.setAttr("uid", ibmClass);
                    xml_Resp.addNode(xml_App);
                    xml_Theme = new CATXMLNode("portlet-app-name");
                    xml_Theme.setFirstContent(APPLICATION_NAME);
                    xml_App.addNode(xml_Theme);
                    CATXMLNode xml_Portlet = new CATXMLNode("concrete-portlet");
                    xml_Portlet.setAttr("href", "#" + GENERIC_PORTLET_ID);
                    xml_App.addNode(xml_Portlet);
                    xml_Theme = new CATXMLNode("portlet-name");
                    xml_Theme.setFirstContent(commands[i]);
                    xml_Portlet.addNode(xml_Theme);
                    xml_Theme = new CATXMLNode("default-locale");
                    xml_Theme.setFirstContent(defLocale);
                    xml_Portlet.addNode(xml_Theme);

                    // In the IBM_PORTLET_API branch, each concrete application gets its own
                    // portlet-app entry under the web-app. That entry maps the "User" action set
                    // to all authenticated portal users, and its uid matches the
                    // concrete-portlet-app uid.
                    if (xml_Deployment != null)
                    {
                        xml_Theme = new CATXMLNode("portlet-app");
                        xml_Theme.setAttr("action", "update");
                        xml_Theme.setAttr("active", "true");
                        xml_Theme.setAttr("uid", ibmClass);
                        xml_WebApp.addNode(xml_Theme);
                        xml_Locale = new CATXMLNode("access-control");
                        xml_Theme.addNode(xml_Locale);
                        xml_Title = new CATXMLNode("role");
                        xml_Locale.addNode(xml_Title);
                        xml_Title.setAttr("actionset", "User");
                        xml_Title.setAttr("update", "set");
                        CATXMLNode xml_Mapping = new CATXMLNode("mapping");
                        xml_Title.addNode(xml_Mapping);
                        xml_Mapping.setAttr("subjectid", "all authenticated portal users");
                        xml_Mapping.setAttr("subjecttype", "USER_GROUP");
                        xml_Mapping.setAttr("update", "set");
                    }

                    // Writes one "language" block per locale. Title and short title pass the
                    // command name as the third argument, while description and keywords pass an
                    // empty string.
                    for (System.Int32 j = 0; j < locales.Length; ++j)
                    {
                        xml_Theme = new CATXMLNode("language");
                        xml_Theme.setAttr("locale", locales[j]);
                        xml_Portlet.addNode(xml_Theme);
                        xml_Locale = new CATXMLNode("title");
                        xml_Locale.setFirstContent(aDesc.getCommandTitle(commands[i],
                                                                          locales[j],
                                                                          commands[i]));
                        xml_Theme.addNode(xml_Locale);
                        xml_Locale = new CATXMLNode("title-short");
                        xml_Locale.setFirstContent(aDesc.getCommandShortHelp(commands[i],
                                                                              locales[j],
                                                                              commands[i]));
                        xml_Theme.addNode(xml_Locale);
                        xml_Locale = new CATXMLNode("description");
                        xml_Locale.setFirstContent(aDesc.getCommandLongHelp(commands[i],
                                                                             locales[j],
                                                                             ""));
                        xml_Theme.addNode(xml_Locale);
                        xml_Locale = new CATXMLNode("keywords");
                        xml_Locale.setFirstContent(aDesc.getCommandKeyWords(commands[i],
                                                                             locales[j],
                                                                             ""));
                        xml_Theme.addNode(xml_Locale);
                    }
                    // The dialog name is written as the StartCommand config-param without any null
                    // test.
                    System.String startDialog = aDesc.getXMLDlgName(null, commands[i]);
                    xml_Portlet.addNode(createWP_IBM_ConfigParam("StartCommand", startDialog));

                    System.String defaultDoc = aDesc.getCommandProperty( 
                                               null,
                                               commands[i],
                                               "DefaultDoc" );

                    if (null != defaultDoc)
                    {
                        xml_Portlet.addNode(createWP_IBM_ConfigParam("Document", defaultDoc));
                    }

                    // MinWidth is written only when the property exists. MinHeight is always
                    // written, with the value "150" when the property is absent, so the null check
                    // that follows it always passes.
                    System.String minWidth = aDesc.getCommandProperty( 
                                             null, 
                                             commands[i], 
                                             "Portlet.MinWidth" );
                    if (null != minWidth)
                    {
                        xml_Portlet.addNode(createWP_IBM_ConfigParam("MinWidth", minWidth));
                    }
                    System.String minHeight = aDesc.getCommandProperty( 
                                              null, 
                                              commands[i], 
                                              "Portlet.MinHeight" );
                    if (null == minHeight) minHeight = "150";
                    if (null != minHeight)
                    {
                        xml_Portlet.addNode(createWP_IBM_ConfigParam("MinHeight", minHeight));
                    }
                }
            }
            else if(portletapi == JSR168_PORTLET_API)
            {
                // Builds a single "portlet-app" root with the portlet 1.0 namespace and schema
                // attributes. Each command with a Portlet property becomes one "portlet" child.
                xml_Resp = new CATXMLNode("portlet-app");
                xml_Resp.setAttr("xmlns", "http://java.sun.com/xml/ns/portlet/portlet-app_1_0.xsd");
                xml_Resp.setAttr("version", "1.0");
                xml_Resp.setAttr("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                xml_Resp.setAttr("xsi:schemaLocation", "http://java.sun.com/xml/ns/portlet/portlet-app_1_0.xsd http://java.sun.com/xml/ns/portlet/portlet-app_1_0.xsd");
                xml_Resp.setAttr("id", JSR168_PORTLET_CLASS);
				// Unlike the IBM_PORTLET_API branch, only one portlet-app access-control entry is
				// written, keyed by JSR168_PORTLET_CLASS, however many portlets follow.
				if (xml_Deployment != null) {
					xml_WebApp.setAttr("uid", JSR168_PORTLET_CLASS + ".webmod");
					xml_Theme = new CATXMLNode("portlet-app");
					xml_Theme.setAttr("action", "update");
					xml_Theme.setAttr("active", "true");
					xml_Theme.setAttr("uid", JSR168_PORTLET_CLASS);
					xml_WebApp.addNode(xml_Theme);
					xml_Locale = new CATXMLNode("access-control");
					xml_Theme.addNode(xml_Locale);
					xml_Title = new CATXMLNode("role");
					xml_Locale.addNode(xml_Title);
					xml_Title.setAttr("actionset", "User");
					xml_Title.setAttr("update", "set");
					CATXMLNode xml_Mapping = new CATXMLNode("mapping");
					xml_Title.addNode(xml_Mapping);
					xml_Mapping.setAttr("subjectid", "all authenticated portal users");
					xml_Mapping.setAttr("subjecttype", "USER_GROUP");
					xml_Mapping.setAttr("update", "set");
				}
                System.String[] commands = aDesc.getAllCommandsWithInfo( null, null );

                for (System.Int32 i = 0; i < commands.Length; ++i)
                {
                    System.String lPortlet = aDesc.getCommandProperty( 
                                             null, 
                                             commands[i], 
                                             "Portlet" );
                    if (null == lPortlet)
                    {
                        continue;
                    }
                    // Children are added in the order the loop reaches them: portlet-name, display
                    // names, portlet-class, init-params, expiration-cache, supports,
                    // supported-locale, portlet-info, portlet-preferences. Moving a block changes
                    // the order of the emitted elements.
                    CATXMLNode xml_Portlet = new CATXMLNode("portlet");
                    xml_Resp.addNode(xml_Portlet);
                    xml_Theme = new CATXMLNode("portlet-name");
                    xml_Theme.setFirstContent(commands[i]);
                    xml_Portlet.addNode(xml_Theme);
                    // The display-name without xml:lang uses defLocale. The loop below then adds
                    // one language-tagged display-name per entry in locales.
                    xml_Theme = new CATXMLNode("display-name");
                    xml_Theme.setFirstContent(aDesc.getCommandTitle( 
                                              commands[i], 
                                              defLocale, 
                                              commands[i] ));
                    xml_Portlet.addNode(xml_Theme);

                    for (System.Int32 j = 0; j < locales.Length; ++j)
                    {
                        xml_Theme = new CATXMLNode("display-name");
                        xml_Theme.setAttr("xml:lang", locales[j]);
                        xml_Portlet.addNode(xml_Theme);
                        xml_Theme.setFirstContent(aDesc.getCommandTitle( 
                                                  commands[i], 
                                                  locales[j], 
                                                  commands[i] ));
                    }
                    xml_Theme = new CATXMLNode("portlet-class");
                    xml_Theme.setFirstContent(JSR168_PORTLET_CLASS);
                    xml_Portlet.addNode(xml_Theme);

                    // Every portlet gets the same wps.markup and Environment init-params.
                    // environmentName is read only in this branch.
                    xml_Portlet.addNode(createWP_JSR168_InitParam("wps.markup", "html"));
                    xml_Portlet.addNode(createWP_JSR168_InitParam("Environment", environmentName));
                    System.String startDialog = aDesc.getXMLDlgName(null, commands[i]);
                    xml_Portlet.addNode(createWP_JSR168_InitParam("StartCommand", startDialog));

                    // The proxy URL is built from WP_MACHINE_NAME with a fixed port and path. It
                    // appears only if setWPMachineName was called with a non-null name before this
                    // call.
                    if(WP_MACHINE_NAME != null)
                    xml_Portlet.addNode(createWP_JSR168_InitParam("proxy.servlet.url"
                                                                  , "http://"+WP_MACHINE_NAME
                                                                    +":10038/CATJDialogProxy/proxy"));

                    System.String defaultDoc = aDesc.getCommandProperty( 
                                               null,
                                               commands[i],
                                               "DefaultDoc" );
                    if (defaultDoc != null)
                    {
                        xml_Portlet.addNode(createWP_JSR168_InitParam("Document", defaultDoc));
                    }
                    xml_Theme = new CATXMLNode("expiration-cache");
                    xml_Theme.setFirstContent("0");
                    xml_Portlet.addNode(xml_Theme);
                    xml_Theme = new CATXMLNode("supports");
                    xml_Locale = new CATXMLNode("mime-type");
                    xml_Locale.setFirstContent("text/html");
                    xml_Theme.addNode(xml_Locale);
                    xml_Locale = new CATXMLNode("portlet-mode");
                    xml_Locale.setFirstContent("view");
                    xml_Theme.addNode(xml_Locale);
                    xml_Portlet.addNode(xml_Theme);

                    for (System.Int32 j = 0; j < locales.Length; ++j)
                    {
                        xml_Theme = new CATXMLNode("supported-locale");
                        xml_Theme.setContent(locales[j]);
                        xml_Portlet.addNode(xml_Theme);
                    }
                    xml_Theme = new CATXMLNode("portlet-info");
                    xml_Locale = new CATXMLNode("title");
                    xml_Locale.setFirstContent(aDesc.getCommandTitle(commands[i],
                                                                      defLocale,
                                                                      commands[i]));
                    xml_Theme.addNode(xml_Locale);
                    // Here null is passed as the third argument and the result is tested. The
                    // short-title and keywords elements are therefore left out when these calls
                    // return null.
                    System.String tmp = aDesc.getCommandShortHelp(commands[i],
                                                                   defLocale,
                                                                   null);
                    if (tmp != null)
                    {
                        xml_Locale = new CATXMLNode("short-title");
                        xml_Locale.setFirstContent(tmp);
                        xml_Theme.addNode(xml_Locale);
                    }
                    tmp = aDesc.getCommandKeyWords(commands[i],
                                                    defLocale,
                                                    null);
                    if (tmp != null)
                    {
                        xml_Locale = new CATXMLNode("keywords");
                        xml_Locale.setFirstContent(tmp);
                        xml_Theme.addNode(xml_Locale);
                    }
                    xml_Portlet.addNode(xml_Theme);

                    // The preferences element is always added, even when it ends up holding only
                    // MinHeight. MinHeight falls back to "150" exactly as in the IBM_PORTLET_API
                    // branch.
                    xml_Theme = new CATXMLNode("portlet-preferences");
                    System.String minWidth = aDesc.getCommandProperty( 
                                             null, 
                                             commands[i], 
                                             "Portlet.MinWidth" );
                    System.String minHeight = aDesc.getCommandProperty( 
                                              null, 
                                              commands[i], 
                                              "Portlet.MinHeight" );
                    if (minWidth != null)
                    {
                        xml_Theme.addNode(createWP_JSR168_PortletPref("MinWidth", minWidth));
                    }
                    if (null == minHeight) minHeight = "150";
                    if (minHeight != null)
                    {
                        xml_Theme.addNode(createWP_JSR168_PortletPref("MinHeight", minHeight));
                    }
                    xml_Portlet.addNode(xml_Theme);
                }
            }

            // xml_WarFile is returned separately even though it is already nested under the
            // web-app in xml_Deployment.
            return new CATXMLNode[] { xml_Resp, xml_Deployment, xml_WarFile };
        }

        /// <summary>
        /// Returns a "config-param" node whose "param-name" and "param-value" children hold the
        /// given name and value.
        /// </summary>
        private static CATXMLNode createWP_IBM_ConfigParam(System.String iName,
                                                             System.String  iValue)
        {
            CATXMLNode xml_Param = new CATXMLNode("config-param");
            CATXMLNode xml_Name = new CATXMLNode("param-name");
            xml_Name.setFirstContent(iName);
            xml_Param.addNode(xml_Name);
            xml_Name = new CATXMLNode("param-value");
            xml_Name.setFirstContent(iValue);
            xml_Param.addNode(xml_Name);
            return xml_Param;
        }

        /// <summary>
        /// Same shape as createWP_IBM_ConfigParam, but the node names are "init-param", "name" and
        /// "value".
        /// </summary>
        private static CATXMLNode createWP_JSR168_InitParam(System.String iName,
                                                                  System.String  iValue)
        {
            CATXMLNode xml_Param = new CATXMLNode("init-param");
            CATXMLNode xml_Name = new CATXMLNode("name");
            xml_Name.setFirstContent(iName);
            xml_Param.addNode(xml_Name);
            xml_Name = new CATXMLNode("value");
            xml_Name.setFirstContent(iValue);
            xml_Param.addNode(xml_Name);
            return xml_Param;
        }

        /// <summary>
        /// Builds a "preference" node with "name" and "value" children. It is added to the
        /// portlet-preferences element of the JSR 168 layout.
        /// </summary>
        private static CATXMLNode createWP_JSR168_PortletPref(System.String iName,
                                                              System.String iValue)
        {
            CATXMLNode xml_Param = new CATXMLNode("preference");
            CATXMLNode xml_Name = new CATXMLNode("name");
            xml_Name.setFirstContent(iName);
            xml_Param.addNode(xml_Name);
            xml_Name = new CATXMLNode("value");
            xml_Name.setFirstContent(iValue);
            xml_Param.addNode(xml_Name);
            return xml_Param;
        }
        
        /// <summary>
        /// Overwrites the static host name for every later getDeployment call. Passing null turns
        /// the proxy.servlet.url parameter off again.
        /// </summary>
        public static void setWPMachineName( System.String name )
        {
            WP_MACHINE_NAME = name;
        }

       
    }
}
