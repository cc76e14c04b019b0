// Stands in for the host's servlet request/response pair handed to servlets and recorders.
using java.io;
using java.util;
using com.quavanex.catjsystem.catjsyodt;

namespace com.quavanex.catjsystem
{
    public interface CATServletRequest
    {
        System.String getParameter(System.String iName);
        Hashtable getParameters();
        Enumeration getParameterNames();
        System.String getRequestURI();
        OutputStream getOutput();
        PrintWriter getWriter();
        InputStream getInput();
        System.String getContentType();
        int getContentLength();
        void setCache(bool iCache);
        void sendRedirect(System.String iURL);
        void sendFullRedirect(System.String iFullURL);
        System.String getHeader(System.String iName);
        void setHeader(System.String iName, System.String iValue);
        CATBrowserProperties getBrowserProperties();
        System.String getRemoteHost();
        void sendError(int iCode);
        void setContentType(System.String iMimeType);
        void setContentLength(int iLength);
        void setDateHeader(System.String iHeader, long iTime);
        System.String getMethod();
        void resetResponse();
    }
}
