/*
 * Holds the mail server name and port fields together with their option panel.
 */
namespace com.quavanex.catjsystem.catjsyadmin
{
	public class CATMailConfig
	{
		public com.quavanex.catjdialog.CATTextField _servername;
		public com.quavanex.catjdialog.CATTextField _serverport;
		public com.quavanex.catjdialog.CATOptionPanel _Option;
    }
}
