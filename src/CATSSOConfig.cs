/*
 * Holds the public text fields of a dialog for SSO login settings, covering directory access,
 * crypt, security manager credential, cookie domain, path, secure flag, max age and version, and a
 * custom servlet. It also holds a setting object and a repository name, which the constructor
 * fixes as SSOConfig.
 */
using com.quavanex.catjsystem.catjsysetting;
using com.quavanex.catjdialog;

namespace com.quavanex.catjsystem.catjsyadmin
{
    /// <summary>
    ///<b>Role</b>: Dialog for SSO property settings.
    ///</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class CATSSOConfig
    {
        public CATTextField _CATLoginDirectoryAccessImpl;
        public CATTextField _CATLoginCryptImpl;
        public CATTextField _CATLoginSecurityManagerCredential;
        public CATTextField _CATLoginCookieDomain;
        public CATTextField _CATLoginCookiePath;
        public CATTextField _CATLoginCookieSecure;
        public CATTextField _CATLoginCookieMaxAge;
        public CATTextField _CATLoginCookieVersion;
        public CATTextField _CATLoginCustomServlet;
        private CATSetting _settings;

        readonly string repoSSO;
        public CATSSOConfig()
        {
            repoSSO = "SSOConfig";
        }
    } // class
} // package
