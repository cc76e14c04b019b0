// Stands in for the host's licence server access (catjsylm): CATLicenseServer, CATLM, CATLMProduct,
// CATLMException, GroupLicensing. The licence server is an outside system: here it always refuses,
// so getLM gives null and group licensing raises CATLMException.
using com.quavanex.catjsystem.catjsyprocess;

namespace com.quavanex.catjsystem.catjsylm
{
    public class CATLicenseServer
    {
        /// <summary>The session's licence manager: always null, the licence server refuses.</summary>
        public static CATLM getLM(CATSession iSession) { return null; }

        /// <summary>Drops the session's licence state: there is none to drop.</summary>
        public static void reset(CATSession iSession) { }
    }

    /// <summary>A licence manager: the products it licenses.</summary>
    public interface CATLM
    {
        CATLMProduct[] getProductArray();
    }

    public interface CATLMProduct
    {
        string getName();
        bool isVisible();
    }

    public class CATLMException : java.lang.Exception
    {
        public CATLMException(string iMessage) : base(iMessage) { }
    }

    /// <summary>The groups licensed for each product, kept by the licence server.</summary>
    public class GroupLicensing
    {
        public virtual string[] getGroups(string iProduct)
        {
            throw new CATLMException("Licensing services not available");
        }

        public virtual void setLicense(string iProduct, string[] iGroups)
        {
            throw new CATLMException("Licensing services not available");
        }
    }
}
