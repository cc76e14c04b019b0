// Stands in for the host's user of the people and organization service.
namespace com.quavanex.catjsystem.catjsypo
{
    public interface CATIUser : CATSecurityID
    {
        System.String getName();
    }
}
