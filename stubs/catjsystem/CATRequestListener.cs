// Stands in for the host's marker interface of objects that listen to requests of a session.
namespace com.quavanex.catjsystem
{
    public interface CATRequestListener { }
}
