// Stands in for the web server's servlet manager: servlets by name, each request served in-process.
// Servlets are the classes implementing CATServletManager.CATIServlet (found among the loaded
// assemblies, made with their no-argument constructor). Each request is shown to the session's
// request record first. Also holds the host's in-memory request.
using System;
using System.Collections.Generic;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjsystem
{
    public class CATServletManager
    {
        public interface CATIServlet
        {
            string getName();
            void service(CATSession iSession, string iPathInfo, CATServletRequest iRequest);
        }

        private static Dictionary<string, CATIServlet> _servlets;
        private static readonly CATServletManager _manager = new CATServletManager();

        public static CATServletManager getServletManager(CATSession iSession) { return _manager; }

        public static string getURI(CATSession iSession, string iServletName) { return "/" + iServletName; }

        private static CATIServlet getServlet(string iName)
        {
            lock (_manager)
            {
                if (_servlets == null)
                {
                    _servlets = new Dictionary<string, CATIServlet>();
                    foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = a.GetTypes(); } catch (Exception) { continue; }
                        foreach (Type t in types)
                            if (typeof(CATIServlet).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null)
                            {
                                CATIServlet s = (CATIServlet)Activator.CreateInstance(t);
                                _servlets[s.getName()] = s;
                            }
                    }
                }
                CATIServlet r;
                _servlets.TryGetValue(iName, out r);
                return r;
            }
        }

        /// Serves the request with the named servlet; an unknown servlet answers 404, a failure 500.
        public virtual void service(CATSession iSession, string iServlet, string iPathInfo, CATServletRequest iRequest)
        {
            iServlet = iServlet.Trim('/');
            CATIServlet s = getServlet(iServlet);
            if (s == null) { iRequest.sendError(404); return; }
            CATSession previous = CATSession.getCurrentSession();
            if (iSession != null) CATSession.setCurrentSession(iSession);
            try
            {
                com.quavanex.catjsystem.catjsyhttprecord.CATRequestsRecord.requestServed(iSession, iServlet, iPathInfo, iRequest);
                s.service(iSession, iPathInfo, iRequest);
            }
            catch (Exception e)
            {
                iRequest.sendError(500);
                java.io.PrintWriter w = iRequest.getWriter();
                w.println("Error: " + e);
                w.flush();
            }
            finally { if (previous != null) CATSession.setCurrentSession(previous); }
        }

        /// The host's request: parameters in, text out.
        public class CATHostRequest : CATServletRequest
        {
            private java.util.Hashtable _parameters;
            private java.io.ByteArrayOutputStream _output = new java.io.ByteArrayOutputStream();
            private int _status = 200;
            private string _redirect;

            public CATHostRequest(string iURI, java.util.Hashtable iParameters)
            {
                _parameters = iParameters;
                // The front end names the frame (command window) of each html request, as the path does.
                if (iURI != null && iURI.StartsWith("/html/") && iParameters.get("JdgFrame") == null) iParameters.put("JdgFrame", iURI.Substring(6).Split('?')[0]);
            }

            /// A request from a URL such as "/reporting?a=1&b=2" (scheme and host are skipped): {servlet, pathInfo, request}.
            public static object[] fromURL(string iURL)
            {
                string u = iURL;
                int s = u.IndexOf("://");
                if (s >= 0) { u = u.Substring(s + 3); int p = u.IndexOf('/'); u = p < 0 ? "/" : u.Substring(p); }
                java.util.Hashtable parameters = new java.util.Hashtable();
                int q = u.IndexOf('?');
                if (q >= 0)
                {
                    foreach (string arg in u.Substring(q + 1).Split('&'))
                    {
                        int e = arg.IndexOf('=');
                        if (e > 0) parameters.put(Uri.UnescapeDataString(arg.Substring(0, e)), Uri.UnescapeDataString(arg.Substring(e + 1)));
                    }
                    u = u.Substring(0, q);
                }
                u = u.TrimStart('/');
                int slash = u.IndexOf('/');
                string servlet = slash < 0 ? u : u.Substring(0, slash);
                string pathInfo = slash < 0 ? "" : u.Substring(slash);
                return new object[] { servlet, pathInfo, new CATHostRequest(iURL, parameters) };
            }

            public virtual string getText() { return _output.toString(); }
            public virtual int getStatus() { return _status; }
            public virtual string getRedirect() { return _redirect; }
            public virtual string getParameter(string iName) { return (string)_parameters.get(iName); }
            public virtual java.util.Hashtable getParameters() { return _parameters; }
            public virtual java.util.Enumeration getParameterNames() { return _parameters.keys(); }
            public virtual java.io.PrintWriter getWriter() { return new java.io.PrintWriter(_output); }
            public virtual void sendRedirect(string iURL) { _redirect = iURL; }
            /// The console sends no headers.
            public virtual string getHeader(string iName) { return null; }
            public virtual void sendError(int iCode) { _status = iCode; }
            public virtual void setContentType(string iMimeType) { }
        }
    }
}
