// Stands in for the host's exception of environment services (missing or unwritable file).
namespace com.quavanex.catjsystem.catjsyenv
{
    public class CATEnvException : CATSystemException
    {
        public CATEnvException(string iMessage) : base(iMessage) { }
    }
}
