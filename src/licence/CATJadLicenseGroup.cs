/*
 * Presents a grid where each row is a visible licensed product and each further column is a
 * security group, so product licences can be assigned to groups. onCreate first checks that the
 * session has a license manager; if not, it unstacks the document and shows an error, otherwise it
 * registers the submit hooks and installs the ProductGroupList model and a Reset toolbar. The
 * model loads each product's current groups into a hashtable, and checkbox toggles edit those
 * group vectors in place. Before submit, onBeforeSubmit writes every hashtable entry back through
 * GroupLicensing and then resets the license server for the session.
 */
namespace com.quavanex.catjsystem.catjsyadmin.licence
{

	using CATDialog = com.quavanex.catjdialog.CATDialog;
	using CATKeyTableModel = com.quavanex.catjdialog.CATKeyTableModel;
	using CATMenuModel = com.quavanex.catjdialog.CATMenuModel;
	using CATNotification = com.quavanex.catjdialog.CATNotification;
	using CATOptionPanel = com.quavanex.catjdialog.CATOptionPanel;
	using CATTable = com.quavanex.catjdialog.CATTable;
	using CATLicenseServer = com.quavanex.catjsystem.catjsylm.CATLicenseServer;
	using CATLM = com.quavanex.catjsystem.catjsylm.CATLM;
	using CATLMException = com.quavanex.catjsystem.catjsylm.CATLMException;
	using CATLMProduct = com.quavanex.catjsystem.catjsylm.CATLMProduct;
	using CATIGroup = com.quavanex.catjsystem.catjsypo.CATIGroup;
	using CATSecurityID = com.quavanex.catjsystem.catjsypo.CATSecurityID;
	using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;
	using CATSortServices = com.quavanex.catjsystem.catjsyxml.CATSortServices;
	using CATIMonitor = com.quavanex.catjsystem.catjsymonitor.CATIMonitor;
	using GroupLicensing = com.quavanex.catjsystem.catjsylm.GroupLicensing;

	public class CATJadLicenseGroup
	{
		private bool _writeSettings = false;

		public CATTable _Table;
		public CATOptionPanel _Option;
		private bool _adminMode = false;
		private ProductGroupList _productModel = null;

		static private CATIMonitor _trace;

		public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData)
		{
			_adminMode = false;
			if (CATLicenseServer.getLM(iDialog.getSession()) == null)
			{
				com.quavanex.catjdialog.CATDocumentManager.getDocumentManager(_Table).unstack();
				com.quavanex.catjdialog.CATDocumentManager.getDocumentManager(_Table).MessageBox(_Option.getNLS("NoLicenseService.Title", "Error"), _Option.getNLS("NoLicenseService.Details", "Licensing services not available"), 2);
			}
			else
			{
				// Callbacks are registered by method name string, so these names must match the
				// public methods below.
				_Option.registerToBeforeSubmit("CATJadLicenseGroup", this, "onBeforeSubmit", null);
				_Option.registerToAfterSubmit("CATJadLicenseGroup", this, "onAfterSubmit", null);
    
				// The constructor runs init immediately, so product and group data are read from
				// the session here.
				_productModel = new ProductGroupList(this, iDialog.getSession());
				_Table.setKeyModel(_productModel);
				_Table.setSelectionMode(0);
				if (!_adminMode)
				{
					_Table.setToolbar(new MenuModel(this));
					_Table.addCallback(_Table.getToolbarNotification(), this, "onToolbar", null);
				}
			}
		}

		public virtual void onBeforeSubmit(CATDialog iDialog, CATNotification iNotification, object iData)
		{
			try
			{
				// Only products present in the hashtable are written, including ones whose group
				// vector was emptied by toggling, which are sent an empty array. A CATLMException
				// from any setLicense stops the loop, skips the reset and is only logged.
				GroupLicensing gl = new GroupLicensing();
				java.util.Hashtable dict = _productModel.getPrdList();
				for (java.util.Enumeration enm = dict.keys() ; enm.hasMoreElements() ; )
				{
					string key = (string)enm.nextElement();
					java.util.Vector v = (java.util.Vector)dict.get(key);
					int count = v.size();
					{
						string[] extracted = new string[count];
						for (int i=0;i < count;i++)
						{
							extracted[i] = (string)v.elementAt(i);
						}

						gl.setLicense(key,extracted);
				  }
				}
				// Falls back to the current session when the dialog has none.
				if (iDialog.getSession() == null)
				{
					CATLicenseServer.reset(CATSession.getCurrentSession());
				}
				else
				{
					CATLicenseServer.reset(iDialog.getSession());
				}
			}
			catch (CATLMException e)
			{
				java.lang.System.err.println("CATLMException onBeforeSubmit " + e.getMessage());
				e.printStackTrace();
			}
		}

		public virtual void onAfterSubmit(CATDialog iDialog, CATNotification iNotification, object iData)
		{
			_writeSettings = false;
		}

		/// <summary>
		/// Rows are keyed by product name; column 0 shows that name and column c (c &gt;= 1) stands
		/// for _roles[c - 1].
		/// </summary>
		private class ProductGroupList : CATKeyTableModel
		{
			public ProductGroupList(CATJadLicenseGroup owner, CATSession iSession)
			{
				CATJadLicenseGroup.ProductGroupList this_ = this;
				_owner = owner;
				_listLicences = null;
				_roles = null;
				_prdList = null;
				this_.init(iSession);
			}
			/// <summary>
			/// Without a license manager, _listLicences and _prdList keep their earlier values
			/// (null on first construction), so getKeyCount reports 0.
			/// </summary>
			private void init(CATSession iSession)
			{
				_roles = null;
				CATLM lm = CATLicenseServer.getLM(iSession);
				GroupLicensing groupGet = new GroupLicensing();
				if (lm != null)
				{
					CATLMProduct[] prodList = lm.getProductArray();
					int length = prodList.Length;
					// Visible products are packed to the front of a full-size buffer and then
					// copied into an exact-size array, e.g. 5 products with 3 visible give
					// compList of length 3.
					CATLMProduct[] prodListVisible = new CATLMProduct[length];
					int oldLength = 0;
					for (int i=0;i < length;i++)
					{
						CATLMProduct comp = prodList[i];
						if (comp.isVisible())
						{
							prodListVisible[oldLength] = comp;
							oldLength++;
						}
					}
					CATLMProduct[] compList = new CATLMProduct[oldLength];
					java.lang.System.arraycopy(prodListVisible, 0, compList, 0, oldLength);
					prodListVisible = null;
					if (compList != null)
					{
						CATJadLicenseGroup.ProductGroupList this_ = this;
						this_._listLicences = new string[compList.Length];
						int cnt = compList.Length;
						_prdList = new java.util.Hashtable(compList.Length);
						for (int i=0;i < cnt;i++)
						{
							_listLicences[i] = compList[i].getName();
							try
							{
								string[] grps = groupGet.getGroups(_listLicences[i]);
								// Products with no groups get no hashtable entry and show as
								// unchecked in every column. A lookup failure for one product is
								// logged and the loop moves on to the next.
								if (grps != null && grps.Length > 0)
								{
									int grpCnt = grps.Length;
									java.util.Vector v = new java.util.Vector(grpCnt);
									for (int j=0;j < grpCnt;j++)
									{
									    v.addElement(grps[j]);
									}
									_prdList.put(_listLicences[i], v);
								}
							}
							catch (CATLMException e)
							{
								java.lang.System.err.println("ProductGroupList Init " + e.getMessage());
							}
						}
						// Sorting only reorders row names; the hashtable is keyed by name, so
						// lookups are unaffected.
						CATSortServices.sort(_listLicences, CATSortServices.getStringComparator(true), true);
					}
				}
				// The roles array grows by one slot per group, appending each group's security ID.
				for (java.util.Enumeration enm = iSession.getPO().getGroups() ; enm.hasMoreElements() ; )
				{
					CATIGroup g = (CATIGroup)enm.nextElement();
					int length = 0;
					if (_roles == null)
					{
						CATJadLicenseGroup.ProductGroupList this_ = this;
						this_._roles = new string[1];
					}
					else
					{
						string[] newRoles = new string[_roles.Length + 1];
						java.lang.System.arraycopy(_roles, 0, newRoles, 0, _roles.Length);
						length = _roles.Length;
						_roles = newRoles;
					}
					_roles[length] = ((CATSecurityID)g).getID();
				}
				// With no groups, an empty array keeps getColumnCount at 1 instead of failing on
				// null.
				if (_roles == null)
				{
					CATJadLicenseGroup.ProductGroupList this_ = this;
					this_._roles = new string[0];
				}
				CATSortServices.sort(_roles, CATSortServices.getStringComparator(true), true);
				// After sorting, "Everybody" is moved to index 0 by shifting the entries before it
				// right one place, e.g. [Admins, Designers, Everybody, Viewers] becomes
				// [Everybody, Admins, Designers, Viewers]. setState treats _roles[0] as the
				// exclusive column.
				for (int i=0;i < _roles.Length;i++)
				{
					if (com.ms.vjsharp.lang.StringImpl.equals(_roles[i], "Everybody"))
					{
						while (i > 0)
						{
							_roles[i] = _roles[i - 1];
							i--;
						}
						_roles[0] = "Everybody";
						break;
					}
				}
			}
			/// <summary>
			/// Rebuilds the lists from the session; when a license manager is found, the hashtable
			/// is replaced and unsubmitted toggles are lost.
			/// </summary>
			public virtual void reset(CATSession iSession)
			{
				CATJadLicenseGroup.ProductGroupList this_ = this;
				this_.init(iSession);
			}
			/// <summary>
			/// The first role is exclusive. Checking it clears every other group, and checking any
			/// other role removes it. For example, [Admins] after clicking column 1 becomes
			/// [Everybody]; clicking column 3 then gives [_roles[2]]. Unchecking just removes the
			/// role. A product with no entry gets a new vector holding only the clicked role.
			/// </summary>
			public virtual void setState(string iKey, int iCol)
			{
				if (_prdList.containsKey(iKey))
				{
					java.util.Vector v = (java.util.Vector)_prdList.get(iKey);
					if (iCol == 1)
					{
						if (v.contains(_roles[0]))
						{
						    v.removeElement(_roles[0]);
						}
						else
						{
						    v.removeAllElements();
						    v.addElement(_roles[0]);
						}
					}
					else
					{
						if (v.contains(_roles[iCol - 1]))
						{
						    v.removeElement(_roles[iCol - 1]);
						}
						else
						{
						    v.removeElement(_roles[0]);
						    v.addElement(_roles[iCol - 1]);
						}
   				  }
				}
				else
				{
					java.util.Vector v = new java.util.Vector();
					v.addElement(_roles[iCol - 1]);
					_prdList.put(iKey, v);
				}
			}

			/// <summary>
			/// One name column plus one per role, e.g. 3 groups give 4 columns.
			/// </summary>
			public override int getColumnCount()
			{
				if (CATJadLicenseGroup._trace.isTracing(0))
				    CATJadLicenseGroup._trace.traceEntry("getColumnCount()", (object[])null);
				int nbCol = 1;
				if (_roles != null)
				    nbCol = nbCol + _roles.Length;
				if (CATJadLicenseGroup._trace.isTracing(0))
				    CATJadLicenseGroup._trace.traceExit("getColumnCount()", new java.lang.Integer(nbCol));
				return nbCol;
			}

			/// <summary>
			/// Role columns have blank titles; getCell returns the role name as the cell's own
			/// text.
			/// </summary>
			public override string getColumnTitle(int iCol)
			{
				if (iCol == 0)
				    return _owner._Table.getNLS("Column.Component", "Component");
				else
				    return "";
			}

			public override int getKeyCount()
			{
				if (_listLicences == null)
				    return 0;
				return _listLicences.Length;
			}

			public override string getCell(string iKey, int iCol)
			{
				if (iCol == 0)
				    return iKey;
				return _roles[iCol - 1];
			}

			public override void stop(CATSession iSession)
			{
			}

			public override int getType(string iKey, int iCol)
			{
				if (iCol == 0)
				    return 0;
				return 8;
			}

			/// <summary>
			/// A cell is checked when the product's group vector contains that column's role;
			/// products without an entry are always unchecked.
			/// </summary>
			public override bool getState(string iKey, int iCol)
			{
				if (_prdList.containsKey(iKey))
				{
					java.util.Vector v = (java.util.Vector)_prdList.get(iKey);
					return v.contains(_roles[iCol - 1]);
				}
				return false;
			}

			/// <summary>
			/// Copies at most iKeys.Length names starting at iOffset, e.g. 10 names, offset 8 and a
			/// buffer of 5 copy 2. An offset past the end makes the count negative, so nothing is
			/// copied.
			/// </summary>
			public override void getKeys(int iOffset, string[] iKeys)
			{
				if (_listLicences == null)
				    return;
				int length = java.lang.Math.min(iKeys.Length, _listLicences.Length - iOffset);
				for (int i = 0;i < length;i++)
				    iKeys[i] = _listLicences[i + iOffset];
			}

			/// <summary>
			/// Returns the live hashtable, so onBeforeSubmit sees every toggle made through
			/// setState.
			/// </summary>
			public virtual java.util.Hashtable getPrdList()
			{
				return _prdList;
			}

			private CATJadLicenseGroup _owner;
			private string[] _listLicences;
			private string[] _roles;
			private java.util.Hashtable _prdList;
		}

		/// <summary>
		/// Supplies a flat toolbar with a single "Reset" command: no submenus or checkboxes, and
		/// every item uses the same icon.
		/// </summary>
		private class MenuModel : CATMenuModel
		{
			private CATJadLicenseGroup _owner;

			public MenuModel(CATJadLicenseGroup owner)
			{
				_owner = owner;
			}

			public virtual string getItemIcon(string iCommand, object iContext)
			{
				return "icons/small/I_CMDJadReset.gif";
			}

			public virtual string getItemLabel(string iCommand, object iContext)
			{
				// The label is looked up as "Menu.<command>.Title", falling back to the command
				// name itself.
				return _owner._Table.getNLS("Menu." + iCommand + ".Title", iCommand);
			}

			public virtual java.util.Enumeration getItems(string iCommand, object iContext)
			{
				// A null command asks for the root items; any other command has no children.
				if (iCommand == null)
				{
					java.util.Vector v = new java.util.Vector();
					v.addElement("Reset");
					return v.elements();
				}

				return null;
			}

			public virtual bool isCheckBox(string iCommand, object iContext)
			{
				return false;
			}

			public virtual bool isChecked(string iCommand, object iContext)
			{
				return false;
			}

			public virtual bool isSubMenu(string iCommand, object iContext)
			{
				return false;
			}
		}
	}

}
