// Stands in for the host's group of the people and organization service.
namespace com.quavanex.catjsystem.catjsypo
{
    public interface CATIGroup : CATSecurityID
    {
    }
}
