// Stands in for the host's base exception of system services (environment, settings, ...).
namespace com.quavanex.catjsystem
{
    public class CATSystemException : java.lang.Exception
    {
        public CATSystemException(System.String iMessage) : base(iMessage) { }
        public CATSystemException(System.String iClass, System.String iCatalog, System.String iMessage) : base(iMessage) { }
    }
}
