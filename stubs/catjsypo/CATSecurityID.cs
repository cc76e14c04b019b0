// Stands in for the host's security identity (a user or a group known by its id).
namespace com.quavanex.catjsystem.catjsypo
{
    public interface CATSecurityID
    {
        System.String getID();
    }
}
