// Stands in for the host's generator of V5 workplaces on the portal server (an outside system):
// generating writes the shown workplaces it would deploy to the results.
namespace com.quavanex.catjdialog.catjdgworkplace
{
    public class CATWorkplaceV5
    {
        public virtual void generateV5Workplaces(CATWorkplaceServices iServices)
        {
            foreach (CATWorkplaceProfile p in iServices.getWorkplaceProfile())
                if (p.ShowFlg) iServices.getResults().append("V5 workplace " + p.getName(0) + "\n");
        }
    }
}
