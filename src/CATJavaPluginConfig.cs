/*
 * Holds the two plugin installer location fields, the option panel and the setting repository name
 * for this page.
 */
namespace com.quavanex.catjsystem.catjsyadmin

{
	public class CATJavaPluginConfig
	{
		public const string SETTING_REPO_NAME = "PPRNavigator";

		public com.quavanex.catjdialog.CATTextField	_installerIElocation;
		
		public com.quavanex.catjdialog.CATTextField	_installerMozillaLocation;

		public com.quavanex.catjdialog.CATOptionPanel	_Option;

	}
}
