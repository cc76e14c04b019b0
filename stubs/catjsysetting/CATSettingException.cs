// Stands in for the host's exception of the setting service.
namespace com.quavanex.catjsystem.catjsysetting
{
    public class CATSettingException : CATSystemException
    {
        public CATSettingException(string iClass, string iCatalog, string iMessage) : base(iClass, iCatalog, iMessage) { }
    }
}
