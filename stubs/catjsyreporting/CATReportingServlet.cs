// Stands in for the host's `reporting` servlet: makes the report processor named by the parameter
// "processor" (a CATIReportingProcessor made with the session and all the request parameters) and
// answers with the report it writes, in its MIME type.
using System;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjsystem.catjsyreporting
{
    public class CATReportingServlet : CATServletManager.CATIServlet
    {
        public virtual string getName() { return "reporting"; }

        public virtual void service(CATSession iSession, string iPathInfo, CATServletRequest iRequest)
        {
            string name = iRequest.getParameter("processor");
            Type t = name == null ? null : com.quavanex.catjdialog.CATLayout.findType(name);
            java.io.PrintWriter w = iRequest.getWriter();
            if (t == null || !typeof(CATIReportingProcessor).IsAssignableFrom(t))
            {
                iRequest.sendError(404);
                w.println("No report processor " + name);
            }
            else
            {
                CATIReportingProcessor p = (CATIReportingProcessor) Activator.CreateInstance(t, new object[] { iSession, iRequest.getParameters() });
                iRequest.setContentType(p.getReportMIMEType());
                p.writeReport(w);
            }
            w.flush();
        }
    }
}
