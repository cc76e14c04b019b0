/*
 * Replays recorded web requests against the servlet manager of a test session and returns the
 * number of failures. run takes the support object, looks up the session's servlet manager and
 * passes the script file named by the first argument to a script interpreter built around this
 * object. The SCRIPT_ methods set the browser properties, load named requests from a properties
 * file, write traces and send requests. Each request is a CATFakeServletRequest that keeps the
 * page output, status and redirect in memory, and SCRIPT_SendRequest judges the outcome from
 * those. run and SCRIPT_SendRequest share _returnCode, which grows by one for each failure.
 */
using System;
using System.ComponentModel;

using com.quavanex.catjsystem.catjsyscriptengine;
using com.quavanex.catjsystem.catjsyodt;
using com.ms.vjsharp.lang;
using com.ms.vjsharp.cor;
using java.util;
using java.io;
using Hashtable = java.util.Hashtable;
using com.quavanex.catjsystem;


namespace com.quavanex.catjsystem.catjsyadmin
{
    /// <summary>
    /// <b>Role</b>: Executes requests stored in an ODT 
    ///               Requests are compose of a Servlet name, path info and paramaters
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    [JavaInterfaces("1;com/quavanex/catjsystem/catjsyodt/CATIOdt;")]
    public class CATRequestsReplay : com.quavanex.catjsystem.catjsyodt.CATIOdt
    {

        /// <summary>
        /// Support object of the current run; run sets it first, so every other member needs run to
        /// have begun.
        /// </summary>
        private CATIOdtSupport _support;
        /// <summary>
        /// Failure count of the current run; run resets it to zero and returns it.
        /// </summary>
        private int _returnCode;
        private CATScriptInterpretor _interpretor;
        private CATServletManager _servletMgr;
        /// <summary>
        /// Browser properties chosen by SCRIPT_SetUserAgent; they stay null until that call and are
        /// handed to each fake request built afterwards.
        /// </summary>
        private CATBrowserProperties _browserPpty;
        /// <summary>
        /// Sends one request to the named servlet and reports whether it succeeded. A status other
        /// than 200, or any exception, counts as a failure and adds one to the run's failure count,
        /// while a redirect still counts as success. With no request given, one is built with empty
        /// parameters and headers and with the path as its URI.
        /// </summary>
        public virtual bool SCRIPT_SendRequest(String iServlet, String iPathInfo, CATRequestsReplay.CATFakeServletRequest iRequest)
        {
            if (iRequest == null)
            {
                iRequest = new CATRequestsReplay.CATFakeServletRequest(iPathInfo, new Hashtable(), new Hashtable(), _browserPpty);
            }
            // Parameters
            iPathInfo = this.extractParams(iRequest._parameters, iPathInfo);

            try
            {
                _support.printTrace("## Request '" + iRequest.getReqName() + "': generate page for [" + iServlet + iPathInfo + "]");
                _servletMgr.service(_support.getSession(), iServlet, iPathInfo, iRequest);

                // The fake request starts at 200 and only sendError changes it, so this test
                // catches pages that reported an error code.
                if (iRequest.getStatus() != (200))
                {
                    _support.printTrace("   Error, HTTP Status code is " + iRequest.getStatus());
                    _returnCode++;
                    return false;
                }
                // A redirect is recorded by the fake request rather than followed; it is traced as
                // a warning but still returns true.
                if (iRequest.getRedirect() != null)
                {
                    _support.printTrace("   Warning: HTTP redirection to " + iRequest.getRedirect());
                    return true;
                }
                _support.printTrace("   OK");
                return true;
            }
            catch (Exception exc)
            {
                _support.printStack(null, com.ms.vjsharp.lang.ThrowableWrapper.wrapThrowable(exc));
                _returnCode++;
                return false;
            }
        }
        /// <summary>
        /// Runs the script named by the first argument, read from the test's input folder, through
        /// the servlet manager of the support's session; the result is the number of failed requests.
        /// </summary>
        public virtual int run(CATIOdtSupport iSupport, String[] iArgs)
        {
            _support = iSupport;
            _returnCode = 0;
            _servletMgr = CATServletManager.getServletManager(_support.getSession());
            _interpretor = new CATScriptInterpretor(this);
            try
            {
                // iArgs must hold the script file name in its first slot.
                _interpretor.run(_support.readOdtInFile(iArgs[0]));
            }
            catch (Exception exc)
            {
                // A script that cannot be read or run counts as one more failure.
                _support.printStack(null, com.ms.vjsharp.lang.ThrowableWrapper.wrapThrowable(exc));
                _returnCode++;
            }
            return _returnCode;
        }
        /// <summary>
        /// Picks browser properties for the user agent string. Requests built later, by
        /// SCRIPT_SendRequest or RequestsTable.get, carry these properties, while requests built
        /// earlier keep the ones they had.
        /// </summary>
        public virtual void SCRIPT_SetUserAgent(String iUserAgent)
        {
            _support.printTrace("## User Agent: [" + iUserAgent + "]");
            _browserPpty = CATBrowserProperties.get(iUserAgent);
        }
        /// <summary>
        /// Reads a requests file from the test's input folder into a table of named requests; the
        /// stream is closed once the table has loaded it, and also when loading throws.
        /// </summary>
        [JavaThrownExceptions("1;java/lang/Exception;")]
        public virtual CATRequestsReplay.RequestsTable SCRIPT_LoadRequests(string iFilename)
        {
            InputStream input = _support.readOdtInFile(iFilename);
            try
            {
                return new RequestsTable(this, input);
            }
            finally
            {
                input.close();
            }
        }
        public virtual void SCRIPT_Trace(String iMessage)
        {
            _support.printTrace("##Script## " + iMessage);
        }
        public virtual void SCRIPT_ActivateTrace(String iTraceName)
        {
            _support.activateTrace(iTraceName);
        }
        /// <summary>
        /// Splits query arguments off a path. For example, "/page?a=1&amp;b&amp;c=x=y" puts a=1 and
        /// c="x=y" into iParams, skips b, and returns "/page". A null path gives null, and a path
        /// without '?' comes back unchanged with iParams untouched.
        /// </summary>
        private String extractParams(Hashtable iParams, String iPathInfoAndArgs)
        {
            if (iPathInfoAndArgs == null)
                return null;
            int argStarts = StringImpl.indexOf(iPathInfoAndArgs, '?');
            if (argStarts < 0)
                return iPathInfoAndArgs;
            StringTokenizer args = new StringTokenizer(StringImpl.substring(iPathInfoAndArgs, argStarts + 1), "&");
            while (args.hasMoreTokens())
            {
                String arg = args.nextToken();
                int valStarts = StringImpl.indexOf(arg, "=");
                // valStarts > 0 skips both arguments without '=' (-1) and arguments with an empty
                // name (0); the value is split at the first '=' only.
                if (valStarts > 0)
                    iParams.put(StringImpl.substring(arg, 0, valStarts), StringImpl.substring(arg, valStarts + 1));
            }
            return StringImpl.substring(iPathInfoAndArgs, 0, argStarts);
        }
        /// <summary>
        /// Holds named requests loaded from a properties file; each call to get builds a fresh
        /// request from the entries stored under that name.
        /// </summary>
        [JavaFlags(33)]
        [InnerAttribute]
        public class RequestsTable
        {
            /// <summary>
            /// Loaded once in the constructor; get only reads these properties.
            /// </summary>
            private CATMessageCatalog.CATNlsProperties _ppty;

            [JavaFlags(32770)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            private CATRequestsReplay _outer;

            [JavaThrownExceptions("1;java/io/IOException;")]
            public RequestsTable(CATRequestsReplay iOuter, InputStream iInput)
            {
                this._outer = iOuter;
                if (iOuter == null)
                    ObjectImpl.getClass(iOuter);
                this._ppty = new CATMessageCatalog.CATNlsProperties();
                this._ppty.load(iInput);
            }
            /// <summary>
            /// Builds a request from the consecutive properties name.h0, name.h1, ... as headers
            /// and name.p0, name.p1, ... as parameters, splitting each value at its first '='. For
            /// example, login.h0 with value Accept=text/html gives the header Accept = text/html.
            /// Counting stops at the first missing index, so an entry after a gap is ignored. The
            /// request has no URI and takes the outer object's browser properties as they are at
            /// the time of this call.
            /// </summary>
            public virtual CATRequestsReplay.CATFakeServletRequest get(String iRequestName)
            {
                Hashtable headers = new Hashtable();
                int index = 0;
                for (; ; )
                {
                    String line = this._ppty.getProperty(iRequestName + ".h" + index++);
                    if (line == null)
                        break;
                    int pos = StringImpl.indexOf(line, '=');
                    headers.put(StringImpl.substring(line, 0, pos), StringImpl.substring(line, pos + 1));
                }
                Hashtable parameters = new Hashtable();
                index = 0;
                for (; ; )
                {
                    String line = this._ppty.getProperty(iRequestName + ".p" + index++);
                    if (line == null)
                        break;
                    int pos = StringImpl.indexOf(line, '=');
                    parameters.put(StringImpl.substring(line, 0, pos), StringImpl.substring(line, pos + 1));
                }
                CATRequestsReplay.CATFakeServletRequest result = new CATRequestsReplay.CATFakeServletRequest(null, parameters, headers, this._outer._browserPpty);
                // Store the reqName in the fake request object
                result.setReqName(iRequestName);
                return result;
            }
        }

        /// <summary>
        /// Acts as both request and response. Servlet output goes into an in-memory buffer, and the
        /// status, redirect and request name stay in fields that SCRIPT_SendRequest reads after the
        /// servlet has run. Content type, length, method and remote host always return fixed
        /// answers, and the header and content setters do nothing.
        /// </summary>
        [JavaInterfaces("1;com/quavanex/catjsystem/CATServletRequest;")]
        [JavaFlags(41)]
        public class CATFakeServletRequest : CATServletRequest
        {
            private int _status;
            private String _reqname;
            private String _redirect;
            /// <summary>
            /// Public so that SCRIPT_SendRequest can add query arguments to it directly through
            /// extractParams.
            /// </summary>
            [JavaFlags(2)]
            public Hashtable _parameters;
            private Hashtable _headers;
            private String _uri;
            private ByteArrayOutputStream _output;
            private CATBrowserProperties _browser;
            private InputStream _input;
            public CATFakeServletRequest(String iURI, Hashtable iParameters, Hashtable iHeaders, CATBrowserProperties iBrowser)
                : this(iURI, iParameters, iHeaders, iBrowser, null)
            {
            }
            public CATFakeServletRequest(String iURI, Hashtable iParameters, Hashtable iHeaders, CATBrowserProperties iBrowser, InputStream iInput)
            {
                // The status starts at 200, which SCRIPT_SendRequest treats as success unless
                // sendError replaces it.
                this._status = 200;
                this._reqname = null;
                this._redirect = null;
                this._parameters = iParameters;
                this._headers = iHeaders;
                this._uri = iURI;
                this._browser = iBrowser;
                this._output = new ByteArrayOutputStream();
                this._input = iInput;
            }
            public virtual void setReqName(String iName)
            {
                this._reqname = iName;
            }
            public virtual String getReqName()
            {
                return this._reqname;
            }
            /// <summary>
            /// Returns a copy of everything written to the output so far.
            /// </summary>
            public virtual sbyte[] getBytes()
            {
                return this._output.toByteArray();
            }
            public virtual String getParameter(String iName)
            {
                return (String)this._parameters.get(iName);
            }
            public virtual Hashtable getParameters()
            {
                return this._parameters;
            }
            public virtual Enumeration getParameterNames()
            {
                return this._parameters.keys();
            }
            public virtual String getRequestURI()
            {
                return this._uri;
            }
            [JavaThrownExceptions("1;java/io/IOException;")]
            public virtual OutputStream getOutput()
            {
                return this._output;
            }
            [JavaThrownExceptions("1;java/io/IOException;")]
            public virtual PrintWriter getWriter()
            {
                return (new PrintWriter(this._output));
            }
            [JavaThrownExceptions("1;java/io/IOException;")]
            public virtual InputStream getInput()
            {
                return this._input;
            }
            public virtual String getContentType()
            {
                return "text/html";
            }
            public virtual int getContentLength()
            {
                return 0;
            }
            public virtual void setCache(bool iCache)
            {
            }
            [JavaThrownExceptions("1;java/io/IOException;")]
            public virtual void sendRedirect(String iURL)
            {
                // Records the target for SCRIPT_SendRequest to report and prints it to the
                // console; the redirect is not followed.
                this._redirect = iURL;
                System.Console.Out.WriteLine("Redirect " + iURL);
            }
            [JavaThrownExceptions("1;java/io/IOException;")]
            public virtual void sendFullRedirect(String iFullURL)
            {
                // Same as sendRedirect, with the full URL stored as the redirect.
                this._redirect = iFullURL;
                System.Console.Out.WriteLine("Redirect " + iFullURL);
            }
            public virtual String getHeader(String iName)
            {
                return (String)this._headers.get(iName);
            }
            public virtual void setHeader(String iName, String iValue)
            {
            }
            public virtual CATBrowserProperties getBrowserProperties()
            {
                return this._browser;
            }
            public virtual String getRemoteHost()
            {
                return "localhost";
            }
            [JavaThrownExceptions("1;java/io/IOException;")]
            public virtual void sendError(int iCode)
            {
                // Only stores the code; SCRIPT_SendRequest treats any code other than 200 as a
                // failure.
                this._status = iCode; 
            }
            public virtual void setContentType(String iMimeType)
            {
            }
            public virtual void setContentLength(int iLength)
            {
            }
            public virtual void setDateHeader(String iHeader, long iTime)
            {
            }
            public virtual String getMethod()
            {
                return "GET";
            }

            [JavaThrownExceptions("1;java/lang/IllegalStateException;")]
            public virtual void resetResponse()
            {
            }
            public virtual String getRedirect()
            {
                return this._redirect;
            }
            public virtual int getStatus()
            {
                return this._status;
            }
        }
        /// <summary>
        /// Exception that carries a numeric code alongside its message; getCode reads the code
        /// back.
        /// </summary>
        [JavaFlags(40)]
        public class ReplayException : java.lang.Exception
        {
            private int _code;
            public ReplayException(int iCode, String iMessage)
                : base(iMessage)
            {
                this._code = iCode;
            }
            public virtual int getCode()
            {
                return this._code;
            }
        }
       
    }


}
