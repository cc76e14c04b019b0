// Stands in for the host's servlet request/response pair handed to servlets and recorders.
using java.io;
using java.util;

namespace com.quavanex.catjsystem
{
    public interface CATServletRequest
    {
        System.String getParameter(System.String iName);
        Hashtable getParameters();
        Enumeration getParameterNames();
        PrintWriter getWriter();
        void sendRedirect(System.String iURL);
        System.String getHeader(System.String iName);
        void sendError(int iCode);
        void setContentType(System.String iMimeType);
    }
}
