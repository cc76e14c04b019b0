/*
 * Shows the session user's name and fills four fields with the proxy host, port, user name and
 * password read from the "ProxyConfig" section of the user's settings. Where a value is not read,
 * the fields show the defaults: empty host, port 80 and empty credentials.
 */
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsysso;
using com.ms.vjsharp.cor;
using com.ms.vjsharp.lang;
using java.lang;
using com.quavanex.catjsystem.catjsysetting;

namespace com.quavanex.catjsystem.catjsyadmin
{
    public class CATProxyConfig
    {
        public CATLabel _userValueLabel;
        public CATTextField _hostField;
        public CATTextField _portField;
        public CATTextField _usernameField;
        public CATTextField _passwordField;
        private CATSetting _settings;
        public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            _userValueLabel.setTitle(iDialog.getSession().getUser().getName());
            string host = "";
            int port = 80;
            string proxyUser = "";
            string password = "";
            try
            {
                // If creating the settings or a read throws CATSystemException, the trace is
                // printed and values read before the failure are kept, with defaults for the rest.
                _settings = new CATSetting(iDialog.getSession().getEnv(), true);
                host = _settings.getString("ProxyConfig", "ProxyHost", "");
                port = _settings.getInt("ProxyConfig", "ProxyPort", 80);
                proxyUser = _settings.getString("ProxyConfig", "ProxyUsername", "");
                password = _settings.getString("ProxyConfig", "ProxyPassword", "");
            }
            catch (CATSystemException exception)
            {
                exception.printStackTrace();
            }
            // The stored password is Base64 text; it is decoded and the resulting bytes turned
            // into a string before it is shown.
            password = StringImpl.createString(CATBase64Utils.decode(password));
            _hostField.setText(host);
            // The port is shown as decimal text, e.g. 8080 becomes "8080".
            _portField.setText(Integer.toString(port));
            _usernameField.setText(proxyUser);
            _passwordField.setText(password);
        }

        public CATProxyConfig()
        {
        }

        [JavaFlags(4227077), JavaThrownExceptions("1;java/lang/CloneNotSupportedException;")]
        public virtual object MemberwiseClone()
        {
            ObjectImpl.clone(this);
            return base.MemberwiseClone();
        }

        [JavaFlags(4227073)]
        public override string ToString()
        {
            return ObjectImpl.jloToString(this);
        }
    }
}
