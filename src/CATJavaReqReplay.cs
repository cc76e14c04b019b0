/*
 * Base class for scripted replay of servlet requests inside a session. A subclass implements
 * replay(), and run() sets up the support and servlet manager, calls it, and turns the outcome
 * into a return code. SendRequest pushes one request through the servlet manager and counts
 * failures, while exit() aborts the whole replay with a chosen code. RequestsTable loads named
 * requests from a properties file, and CATFakeServletRequest serves as both request and response,
 * buffering output and recording status and redirects. searchWidget and searchDisplayedWidget
 * resolve slash-separated widget paths for the script.
 */
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsyodt;

using java.io;
using java.lang;
using java.util;

namespace com.quavanex.catjsystem.catjsyadmin

{
	public abstract class CATJavaReqReplay : CATIOdt
	{

		public abstract void replay() /* throws Exception */;

		/// <summary>
		/// Carries the code given to exit; run catches it and returns that code in place of the
		/// failure count.
		/// </summary>
		public class ReplayException : java.lang.Exception
		{
			
			private int _code;
			
			public ReplayException(int iCode, string iMessage)
				: base(iMessage)
		    {
		    	_code = iCode ;
			}
			
			public virtual int getCode()
			{
				return _code;
			}
			
		}

		/// <summary>
		/// Always throws, so a caller that tests for a missing item stops at this call. A subclass
		/// can also use it to end the replay early with any code.
		/// </summary>
		public virtual void exit(int iReturnCode, string iMsg) //throws ReplayException
		{
			throw new ReplayException (iReturnCode,iMsg);
		}

		/// <summary>
		/// Runs the subclass's replay() through the servlet manager of the support's session; the
		/// result is the number of failed requests, or the code that exit gave.
		/// </summary>
		public virtual int run(CATIOdtSupport iSupport, string[] iArgs)
		{
			// _support and _servletMgr are set only here, so run must come before SendRequest,
			// LoadRequests and the widget searches. The counter is reset so counts do not carry
			// over between runs of the same instance.
			_support = iSupport;
			_returnCode = 0;
			_servletMgr = CATServletManager.getServletManager(_support.getSession());
			try
			{
				replay();
			}
			catch (ReplayException ex)
			{
				_support.printTrace(ex.getMessage());
				return ex.getCode();
			}
			catch (System.Exception ex)
			{
				_support.printStack(null, com.ms.vjsharp.lang.ThrowableWrapper.wrapThrowable(ex));
				_returnCode++;
			}
			return _returnCode;
		}

		public virtual CATIOdtSupport getSupport() { return _support; }
		
		public virtual bool SendRequest(string iServlet, string iPathInfo, CATFakeServletRequest iRequest)
		{
			// A missing request is built with no parameters or headers and with the current
			// browser properties, which stay null until SetUserAgent runs.
			if (iRequest == null)
				iRequest = new CATFakeServletRequest(iPathInfo, new Hashtable(), new Hashtable(), _browserPpty);
			
			try
			{
				_support.printTrace("## Request '" + iRequest.getReqName() + 
				               "': generate page for [" + iServlet + iPathInfo + "]");
        		_servletMgr.service(_support.getSession(), iServlet, iPathInfo, iRequest);

        		// The servlet reports errors through sendError on the request, and any status
        		// other than 200 adds one to the failure count.
        		if (iRequest.getStatus() != 200)
        		{
        			_support.printTrace("   Error, HTTP Status code is " + 
        					  	iRequest.getStatus());
					_returnCode++;
					return false;
        		}
        		else if (iRequest.getRedirect() != null)
        		{
        			_support.printTrace("   Warning: HTTP redirection to " +
        						iRequest.getRedirect());
        			return true;
        		}
        		else
        		{
        			_support.printTrace("   OK");
        			return true;
        		}
			}
        	catch (System.Exception ex)
        	{
        		_support.printStack(null, com.ms.vjsharp.lang.ThrowableWrapper.wrapThrowable(ex));
			_returnCode++;
			return false;
        	}
		}

		public virtual void SetUserAgent(string iUserAgent)
		{
			_support.printTrace("## User Agent: [" + iUserAgent + "]");
			// Requests built later by SendRequest or RequestsTable use these browser properties;
			// requests already built keep the object they were given.
			_browserPpty = CATBrowserProperties.get(iUserAgent);
		}
		
			
		public virtual RequestsTable LoadRequests(string iFilename) //throws Exception
		{
			InputStream req_file;
			RequestsTable reqTable;
			
			// Closing in the finally block releases the file even when parsing fails.
			req_file = _support.readOdtInFile(iFilename);
			try
			{
				reqTable = new RequestsTable(this, req_file);
			}
			finally
			{
				req_file.close();
			}
			
			return reqTable;
		}
		
		/// <summary>
		/// Wraps a properties file of named requests. For a request name N, headers are listed as
		/// N.h0, N.h1, … and parameters as N.p0, N.p1, …, and each value is written as key=value.
		/// </summary>
		public class RequestsTable
		{
			private CATMessageCatalog.CATNlsProperties _ppty;
			private CATJavaReqReplay _owner;
			
			public RequestsTable(CATJavaReqReplay iOwner, InputStream iInput) //throws IOException
			{
				_owner = iOwner;
				_ppty = new CATMessageCatalog.CATNlsProperties();
				
				_ppty.load(iInput);
			}

			public virtual CATFakeServletRequest get(string iRequestName)
			{
				Hashtable hdrs = new Hashtable();
				int i = 0;
				string kv;
				int eqind;
				
				// Indices are read from 0 upward and the first missing one ends the list, so N.h0
				// and N.h2 without N.h1 yield only the N.h0 header.
				while (true)
				{
					kv = _ppty.getProperty(iRequestName + ".h" + (i++));
					
					if (kv == null)
						break;
						
					// The split is at the first '=', so a value "user=a=b" gives key "user" and
					// value "a=b"; each value must contain '='.
					eqind = kv.IndexOf('=');
					hdrs.put(kv.Substring(0, eqind), kv.Substring(eqind+1));
				}
				
				Hashtable parms = new Hashtable();
				i = 0;
				
				while (true)
				{
					kv = _ppty.getProperty(iRequestName + ".p" + (i++));
					
					if (kv == null)
						break;
						
					eqind = kv.IndexOf('=');
					parms.put(kv.Substring(0, eqind), kv.Substring(eqind+1));
				}
				
				// The URI stays null here, while SendRequest hands the path to the servlet manager
				// separately.
				CATFakeServletRequest preq = new CATFakeServletRequest(null, parms, hdrs, _owner._browserPpty);
				
				preq.setReqName(iRequestName);
				
				return preq;
			}
		}

		/// <summary>
		/// Holds one request and its response in memory. The status starts at 200 and changes only
		/// through sendError, sendRedirect records the target, and all output goes to one byte
		/// buffer that getBytes returns. The header, content type, length, date and cache setters
		/// have no effect, and the request always reports GET from localhost.
		/// </summary>
		public class CATFakeServletRequest : CATServletRequest
		{
			private int _status;
			private string _reqname;
			private string _redirect;
			private Hashtable _parameters;
			private Hashtable _headers;
			private string _uri;
			private ByteArrayOutputStream _output;
			private CATBrowserProperties _browser;
			private InputStream _input;

			public CATFakeServletRequest(string iURI, Hashtable iParameters, Hashtable iHeaders, CATBrowserProperties iBrowser)
				: this(iURI, iParameters, iHeaders, iBrowser, null)
			{
			}

			public CATFakeServletRequest(string iURI, Hashtable iParameters, Hashtable iHeaders, CATBrowserProperties iBrowser, InputStream iInput)
			{
				_status = 200;
				_reqname = null;
				_redirect = null;
				_parameters = iParameters;
				_headers = iHeaders;
				_uri = iURI;
				_browser = iBrowser;
				_output = new ByteArrayOutputStream();
				_input = iInput;
			}

			public virtual void setReqName(string iName) { _reqname = iName; }

			public virtual string getReqName() { return _reqname; }

			public virtual sbyte[] getBytes() { return _output.toByteArray(); }

			public virtual string getParameter(string iName) { return (string)_parameters.get(iName); }

			public virtual Hashtable getParameters() { return _parameters; }

			public virtual Enumeration getParameterNames() { return _parameters.keys(); }

			public virtual string getRequestURI() { return _uri; }

			public virtual OutputStream getOutput() //throws IOException
			{
				return _output;
			}

			/// <summary>
			/// Each call wraps the same buffer in a new PrintWriter, and text written through it
			/// shows up in getBytes only after that writer is flushed.
			/// </summary>
			public virtual PrintWriter getWriter() //throws IOException
			{
				return new PrintWriter(_output);
			}

			public virtual InputStream getInput() //throws IOException
			{
				return _input;
			}

			public virtual string getContentType() { return "text/html"; }

			public virtual int getContentLength() { return 0; }

			public virtual void setCache(bool iCache)
			{
			}

			/// <summary>
			/// Both redirect forms overwrite the same field, so SendRequest sees only the last
			/// redirect.
			/// </summary>
			public virtual void sendRedirect(string iURL) //throws IOException
			{
				_redirect = iURL;
				java.lang.System.@out.println("Redirect " + iURL);
			}

			public virtual void sendFullRedirect(string iFullURL) //throws IOException
			{
				_redirect = iFullURL;
				java.lang.System.@out.println("Redirect " + iFullURL);
			}

			public virtual string getHeader(string iName) { return (string)_headers.get(iName); }

			public virtual void setHeader(string iName, string iValue)
			{
			}

			public virtual CATBrowserProperties getBrowserProperties() { return _browser; }

			public virtual string getRemoteHost() { return "localhost"; }

			public virtual void sendError(int iCode) //throws IOException
			{
				_status = iCode;
			}

			public virtual void setContentType(string iMimeType)
			{
			}

			public virtual void setContentLength(int iLength)
			{
			}

			public virtual void setDateHeader(string iHeader, long iTime)
			{
			}

			public virtual string getMethod() { return "GET"; }

			public virtual void resetResponse() //throws IllegalStateException
			{
			}

			public virtual string getRedirect() { return _redirect; }

			public virtual int getStatus() { return _status; }
		}
		
		public CATJavaReqReplay()
		{
		}
		
		/// <summary>
		/// Resolves a path such as "/Main/Panel/OK". The first name picks a command window from the
		/// session manager, each later name is looked up among the current widget's children, and
		/// every child on the way must also be displayed. Any miss ends the replay through exit
		/// with RC_WIDGET_NOT_FOUND.
		/// </summary>
		public virtual CATDialog searchDisplayedWidget(string iDialogPath) //throws ReplayException
		{
			StringTokenizer st = new StringTokenizer(iDialogPath, "/");
			StringBuffer curPath = new StringBuffer();
			CATDialog w;
			string n;
			
			n = st.nextToken();
			
			if (n.Length == 0)
				n = st.nextToken();
				
			CATSessionManager smgr = CATSessionManager.getSessionManager(getSupport().getSession());
			CATDocumentManager docMgr=smgr.getCommandWindow(n);

			if (docMgr == null)
				exit(RC_WIDGET_NOT_FOUND, "No DocumentManager with name [" + n + "] found.");
			
			// curPath records only the part resolved so far and is used in the error messages.
			curPath.append('/');
			curPath.append(n);
			
			w = docMgr; /* CATDocumentManager is a CATDialog ! */
			
			while (st.hasMoreTokens())
			{
				n = st.nextToken();
				
				CATDialog wc = w.getChild(n);

				if (wc == null)
   					exit(RC_WIDGET_NOT_FOUND, "Widget [" + n + "] not found in [" 
   					                          + curPath + "]");
    			if (!wc.isDisplayed())
   					exit(RC_WIDGET_NOT_FOUND, "Widget [" + n + "] in [" 
   					                          + curPath + "] is not visibile");
				
				w = wc;

				curPath.append('/');
				curPath.append(n);
			}
			
			return w;
		}
		
		/// <summary>
		/// Performs the same walk as searchDisplayedWidget but without the displayed check, so
		/// hidden widgets are found too.
		/// </summary>
		public virtual CATDialog searchWidget(string iDialogPath) //throws ReplayException
		{
			StringTokenizer st = new StringTokenizer(iDialogPath, "/");
			StringBuffer curPath = new StringBuffer();
			CATDialog w;
			string n;
			
			n = st.nextToken();
			
			if (n.Length == 0)
				n = st.nextToken();
				
			CATSessionManager smgr = CATSessionManager.getSessionManager(getSupport().getSession());
			CATDocumentManager docMgr=smgr.getCommandWindow(n);

			if (docMgr == null)
				exit(RC_WIDGET_NOT_FOUND, "No DocumentManager with name [" + n + "] found.");
			
			curPath.append('/');
			curPath.append(n);
			
			w = docMgr; /* CATDocumentManager is a CATDialog ! */
			
			while (st.hasMoreTokens())
			{
				n = st.nextToken();
				
				w = w.getChild(n);
				
				if (w == null)
   					exit(RC_WIDGET_NOT_FOUND, "Widget [" + n + "] not found in [" 
   					                          + curPath + "]");
    			
				curPath.append('/');
				curPath.append(n);
			}
			
			return w;
		}

		/// <summary>
		/// This is the code run returns when a widget path cannot be resolved.
		/// </summary>
		private static int RC_WIDGET_NOT_FOUND = 2;

		private com.quavanex.catjsystem.catjsyodt.CATIOdtSupport _support;
		private int _returnCode;
		private CATServletManager _servletMgr;
		private CATBrowserProperties _browserPpty;
	}
}
