/*
 * Edits an access control list in a dialog: a table shows one row per list entry, keyed
 * "id;tokenName", and rows are added from the login typed in _sid with the privilege chosen in
 * _st, or removed and re-privileged through a contextual menu. The nested Model answers every
 * table query by reading _acl directly and performs the edits, resolving ids and logins through
 * the session's _po to users or groups. onCreate has to run before setACL or any edit, since it
 * creates _model and fetches _po. Each edit made through the editor refreshes the table and sends
 * the shared static _modified notification that getModifiedNotification hands out.
 */
using System;

using CATIGroup = com.quavanex.catjsystem.catjsypo.CATIGroup;
using CATIUser = com.quavanex.catjsystem.catjsypo.CATIUser;
using CATPO = com.quavanex.catjsystem.catjsypo.CATPO;
using CATSecurityID = com.quavanex.catjsystem.catjsypo.CATSecurityID;
using CATComboBox = com.quavanex.catjdialog.CATComboBox;
using CATDialog = com.quavanex.catjdialog.CATDialog;
using CATDocumentManager = com.quavanex.catjdialog.CATDocumentManager;
using CATKeyTableModel = com.quavanex.catjdialog.CATKeyTableModel;
using CATKeyTableModelCtxMenuEx = com.quavanex.catjdialog.CATKeyTableModelCtxMenuEx;
using CATKeyTableModelTypeExCollab = com.quavanex.catjdialog.CATKeyTableModelTypeExCollab;
using CATMenuModel = com.quavanex.catjdialog.CATMenuModel;
using CATMenuNotification = com.quavanex.catjdialog.CATMenuNotification;
using CATNotification = com.quavanex.catjdialog.CATNotification;
using CATSimpleMenuModel = com.quavanex.catjdialog.CATSimpleMenuModel;
using CATTable = com.quavanex.catjdialog.CATTable;
using CATTextField = com.quavanex.catjdialog.CATTextField;
using CATUserDialog = com.quavanex.catjdialog.CATUserDialog;
using Enumeration = java.util.Enumeration;
using StringTokenizer = java.util.StringTokenizer;
using Vector = java.util.Vector;

namespace com.quavanex.catjsystem.catjsyadmin
{
	public class CATACLEditor : CATUserDialog
	{
		/// <summary>
		/// _sid holds the login or group id that onAdd reads; _st supplies the selected token name.
		/// </summary>
		public CATTextField _sid;
		public CATComboBox _st;
		public CATTable _list;
		
		private CATACL _acl;
		private CATPO _po;
		private Model _model;
		/// <summary>
		/// Feeds the Change Privileges submenu and is the list onCommand matches commands against;
		/// only setTokens fills it, onCreate does not.
		/// </summary>
		private Vector _tokenNames;

		private ModelContextuel _menu;
		private CATMenuModel _menutable;
		private CATSecurityToken[] _tokens;
		
		/// <summary>
		/// Static, so every editor instance sends and returns the same notification object.
		/// </summary>
		private static CATNotification _modified = new CATNotification();
		private static String[] _commands2;
		
		public CATACLEditor()
		{
			_tokenNames = new Vector();
		}

		public CATACLEditor(CATDialog iParent, String iName)
				: base(iParent, iName, "ACLEditor")
		{
			_tokenNames = new Vector();
		}

		public virtual void  setACL(CATACL iAcl)
		{
			_acl = iAcl;
			// Rows are read from _acl on demand, so a refresh is enough for the table to show the
			// new list; _model exists only after onCreate.
			_model.refreshContent();
		}

		public virtual CATACL getACL()
		{
			return _acl;
		}

		public virtual void  setTokens(CATSecurityToken[] iTokens)
		{
			_tokens = iTokens;
			
			// The array is kept for getTokens either way; the names are copied only once the combo
			// exists.
			if (_st != null)
			{
				// The names of an earlier call are cleared, so each token is listed once.
				_tokenNames.removeAllElements();
				for (int i = 0; i < iTokens.Length; i++)
				{
					_tokenNames.addElement(iTokens[i].getName());
				}
				
				_st.setItems(_tokenNames.elements());
			}
		}

		public virtual CATSecurityToken[] getTokens()
		{
			return _tokens;
		}

		public virtual CATNotification getModifiedNotification()
		{
			return _modified;
		}

		public virtual void  onCreate(CATDialog iDialog, CATNotification iNotif, Object iData)
		{
			_model = new Model(this);
			_po = iDialog.getSession().getPO();

			// Without a list set by the caller, an empty one is created so the model always has a
			// list to enumerate.
			if (_acl == null)
			{
				_acl = new CATACL();
				_model.refreshContent();
			}
			
			_list.setKeyModel(_model);
			_st.setItemTranslator(new CATACLTranslator());
			// Every token that getTokens(null) yields is offered by name; the translator set above
			// turns each name into its display text.
			Enumeration e = CATSecurityToken.getTokens(null);
			while (e.hasMoreElements())
			{
				_st.addItem(((CATSecurityToken) e.nextElement()).getName());
			}

			_menu = new ModelContextuel(this);
			
			_menutable = new CATSimpleMenuModel(iDialog, _commands2);
			
			_list.setToolbar(_menutable);
		}

		public virtual void  onAdd(CATDialog iDialog, CATNotification iNotif, Object iData)
		{
			// A missing or empty login is ignored, so no lookup or message box happens.
			if (_sid.getText() != null && _sid.getText().Length > 0)
			{
				_model.add(_sid.getText(), _st.getSelection());
			}
		}

		public virtual void  onCommand(CATDialog iDialog, CATNotification iNotification, Object iData)
		{
			CATMenuNotification notif = (CATMenuNotification) iNotification;
			if (notif.getCommand().Equals("Remove"))
			{
				String[] keys = _list.getSelectedKeys();
				if (keys != null)
				{
					for (int i = 0; i < keys.Length; i++)
					{
						_model.remove(keys[i]);
					}
				}
			}
			else
			{
				// Any other command is a token name chosen from the Change Privileges submenu, and
				// each selected row gets that token in place of its current one.
				String[] keys = _list.getSelectedKeys();
				if (keys != null)
				{
					for (int i = 0; i < keys.Length; i++)
					{
						StringTokenizer cTokens = new StringTokenizer(keys[i], ";");
						String id = cTokens.nextToken();
						String token = cTokens.nextToken();
						
						// Only ids that getUserFromID resolves are changed; other rows are
						// skipped, as is a row whose current token name no longer resolves.
						CATSecurityID sid = _po.getUserFromID(id);
						for (int j = 0; j < _tokenNames.size(); j++)
						{
							if (notif.getCommand().Equals(_tokenNames.elementAt(j).ToString()))
							{
								if (sid != null)
								{
									CATSecurityToken oldST = CATSecurityToken.get(token);
									CATSecurityToken newST = CATSecurityToken.get(_tokenNames.elementAt(j).ToString());
									if (oldST != null)
									{
										// Removing before adding keeps a single entry; with old
										// token Read and command Write, row u42;Read becomes
										// u42;Write.
										_acl.remove(sid, oldST);
										_acl.add(sid, newST);
										_model.refreshContent();
										sendNotification(_modified);
									}
								}
							}
						}
					}
				}
			}
			// The selection is cleared after either branch, even when nothing was selected.
			_list.setSelectedKeys(null);
		}

		/* ------------ Classes ----------- */
		
		private class Model : CATKeyTableModel, CATKeyTableModelCtxMenuEx, CATKeyTableModelTypeExCollab
		{
			private void  InitBlock(CATACLEditor enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			private CATACLEditor enclosingInstance;
			
			public override int getKeyCount()
			{
				// Counts by walking the whole enumeration on each call; a null enumeration counts
				// as empty.
				Enumeration e = enclosingInstance._acl.getEntries();
				int n = 0;
				
				while (e != null && e.hasMoreElements())
				{
					e.nextElement();
					n++;
				}
				
				return n;
			}

			public override int getType(String iKey, int iColumn)
			{
				if (iColumn == 0)
				{
					// The login is the text between the first ':' and the first ';', so key
					// "x:bob;Read" gives "bob". Column 0 yields 0 for a resolvable login and 1
					// otherwise; other columns yield 0.
					if (iKey != null && iKey.IndexOf(";") >= 0 && iKey.IndexOf(":") >= 0)
					{
						CATSecurityID user = enclosingInstance._po.getUserFromLogin(iKey.Substring(iKey.IndexOf(":") + 1, (iKey.IndexOf(";")) - (iKey.IndexOf(":") + 1)));
						if (user != null)
							return 0;
					}
					
					return 1;
				}
				return 0;
			}
			
			public override void  getKeys(int iOff, String[] oKeys)
			{
				int i = 0;
				Enumeration e = enclosingInstance._acl.getEntries();
				
				// Skips the first iOff entries; if the list ends first, oKeys is left untouched.
				for (i = 0; i < iOff; i++)
				{
					if (e == null || !e.hasMoreElements())
						return ;
					e.nextElement();
				}
				
				// Fills at most oKeys.Length slots, and slots past the last entry keep their old
				// contents. Entry sid u42 with token Read gives "u42;Read", the form that getCell,
				// remove and onCommand split on ';'.
				for (i = 0; i < oKeys.Length; i++)
				{
					if (e == null || !e.hasMoreElements())
						return ;
					CATACL.Entry entry = (CATACL.Entry) e.nextElement();
					oKeys[i] = entry._sid + ";" + entry._st.getName();
				}
			}
			
			public override int getColumnCount()
			{
				return 2;
			}
			
			public override String getImage(String iKey, int iColumn)
			{
				// The same icon is returned for every cell.
				return "icons/small/I_CMD_I3CPublicGroup.gif";
			}
			
			public override String getColumnTitle(int iCol)
			{
				if (iCol == 0)
					return enclosingInstance._list.getNLS("SIDLabel.Title", "Identity");
				if (iCol == 1)
					return enclosingInstance._list.getNLS("STLabel.Title", "Privileges");

				return null;
			}
			
			public override String getCell(String iKey, int iCol)
			{
				StringTokenizer tokenizer = new StringTokenizer(iKey, ";");
				
				// Keys without a second ';'-separated part yield null in every column.
				if (tokenizer.countTokens() > 1)
				{
					String id = tokenizer.nextToken();
					String token = tokenizer.nextToken();
					
					if (iCol == 0)
					{
						// An id that getUserFromID does not resolve is shown raw.
						CATIUser user = enclosingInstance._po.getUserFromID(id);
						if (user == null)
							return id;
						else
							return user.getName();
					}
					else if (iCol == 1)
					{
						// The token name is both the NLS key and its fallback.
						return enclosingInstance._list.getNLS(token, token);
					}
					
					return null;
				}
				return null;
			}

			public virtual bool isALiveName(String iKey, int iColumn)
			{
				if (iColumn == 0)
				{
					// Applies the same rule as getType, so this is true exactly when getType
					// returns 0 for column 0.
					if (iKey != null && iKey.IndexOf(";") >= 0 && iKey.IndexOf(":") >= 0)
					{
						CATSecurityID user = enclosingInstance._po.getUserFromLogin(iKey.Substring(iKey.IndexOf(":") + 1, (iKey.IndexOf(";")) - (iKey.IndexOf(":") + 1)));
						if (user != null)
							return true;
					}
					return false;
				}
				return false;
			}

			public virtual int getRenderType(String iKey, int iColumn)
			{
				return 0;
			}

			public virtual CATMenuModel getContextualMenu(String iKey, int iCol)
			{
				// Every cell shares one menu, whose submenu lists _tokenNames.
				return enclosingInstance._menu;
			}

			public virtual void add(String iLogin, String iToken)
			{
				// iLogin is tried first as a user login, then as a group id compared ordinally.
				CATSecurityID sid = enclosingInstance._po.getUserFromLogin(iLogin);
				if (sid != null)
				{
					CATSecurityToken st = CATSecurityToken.get(iToken);
					if (st != null)
					{
						// The first entry already held by this identity is dropped, whatever its
						// token, so adding with a new token replaces that privilege rather than
						// adding a second row.
						Enumeration e = enclosingInstance._acl.getEntries();
						while (e.hasMoreElements())
						{
							CATACL.Entry entry = (CATACL.Entry) e.nextElement();
							if (entry._sid.Equals(sid.getID()))
							{
								enclosingInstance._acl.remove(sid, entry._st);
								break;
							}
						}
						enclosingInstance._acl.add(sid, st);
						
						refreshContent();
						enclosingInstance.sendNotification(_modified);
					}
				}
				else
				{
					// The first group whose id equals iLogin and whose token resolves receives the
					// entry, and the return skips the message below.
					Enumeration enu = enclosingInstance._po.getGroups();
					while (enu.hasMoreElements())
					{
						CATIGroup group = (CATIGroup) enu.nextElement();
						if (String.CompareOrdinal(group.getID(), iLogin) == 0)
						{
							CATSecurityToken st = CATSecurityToken.get(iToken);
							if (st != null)
							{
								Enumeration e = enclosingInstance._acl.getEntries();
								while (e.hasMoreElements())
								{
									CATACL.Entry entry = (CATACL.Entry) e.nextElement();
									if (entry._sid.Equals(group.getID()))
									{
										enclosingInstance._acl.remove(group, entry._st);
										break;
									}
								}

								enclosingInstance._acl.add(group, st);
								
								refreshContent();
								enclosingInstance.sendNotification(_modified);
								
								return ;
							}
						}
					}


					// Reached when neither a user nor a group took the entry, including a matching
					// group whose token name does not resolve.
					CATDocumentManager dMgr = CATDocumentManager.getDocumentManager(enclosingInstance._list);
					dMgr.MessageBox("Unknown user", "User [" + iLogin + "] not found", 2);
					
					return ;
				}
			}
			
			public virtual void remove(String iKey)
			{
				// The key must contain both ';'-separated parts, as keys from getKeys do; exactly
				// that identity and token pair is removed.
				StringTokenizer cTokens = new StringTokenizer(iKey, ";");
				String id = cTokens.nextToken();
				String token = cTokens.nextToken();
				
				CATSecurityID sid = enclosingInstance._po.getUserFromID(id);
				// An id that is no user's is looked up among the groups, as add does.
				Enumeration enu = enclosingInstance._po.getGroups();
				while (sid == null && enu.hasMoreElements())
				{
					CATSecurityID group = (CATSecurityID) enu.nextElement();
					if (String.CompareOrdinal(group.getID(), id) == 0)
						sid = group;
				}
				if (sid != null)
				{
					// If the token name no longer resolves, nothing is removed and no notification
					// is sent.
					CATSecurityToken st = CATSecurityToken.get(token);
					if (st != null)
					{
						enclosingInstance._acl.remove(sid, st);
						
						refreshContent();
						enclosingInstance.sendNotification(_modified);
					}
				}
			}
			public Model(CATACLEditor enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}
		}
		
		/// <summary>
		/// Builds the rows' contextual menu: Remove, a separator and a submenu of the token names
		/// in _tokenNames, with command ids doubling as NLS keys for their labels.
		/// </summary>
		private class ModelContextuel : CATMenuModel
		{
			private void  InitBlock(CATACLEditor enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}

			private CATACLEditor enclosingInstance;

			public ModelContextuel(CATACLEditor enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}

			public virtual String getItemIcon(String iCommandID, Object iContext)
			{
				return null;
			}

			public virtual String getItemLabel(String iCommandID, Object iContext)
			{
				if (iCommandID != null && iCommandID.StartsWith("_sub_"))
				{                                   
					// Submenu ids lose the five-character "_sub_" prefix and spaces become
					// underscores, so "_sub_Change Privileges" looks up "Change_Privileges", which
					// is also the fallback.
					String nlsKey = iCommandID.Substring(5);
					nlsKey = nlsKey.Replace(' ', '_');
					return enclosingInstance.getNLS(nlsKey, nlsKey);
				}
				else
				{
					iCommandID = iCommandID.Replace(' ', '_');
					return enclosingInstance.getNLS(iCommandID, iCommandID);
				}
			}
			
			public virtual Enumeration getItems(String iCommandID, Object iContext)
			{
				Vector v = new Vector();
				// A null id asks for the top level; any id other than the submenu's yields an
				// empty list.
				if (iCommandID == null)
				{
					v.addElement("Remove");
					v.addElement("$$$separator$$$");
					v.addElement("_sub_Change Privileges");

				}
				else if (iCommandID.Equals("_sub_Change Privileges"))
				{
					for (int i = 0; i < enclosingInstance._tokenNames.size(); i++)
					{
						// Each item id is the plain token name, the same string onCommand compares
						// the command against.
						v.addElement(enclosingInstance._tokenNames.elementAt(i).ToString());
					}
				}
				return v.elements();
			}

			public virtual bool isSubMenu(String iCommandID, Object iContext)
			{
				// The "_sub_" prefix alone marks an id as a submenu.
				if (iCommandID != null && iCommandID.StartsWith("_sub_"))
				{
					return true;
				}
				return false;
			}

			public virtual bool isCheckBox(String iCommandID, Object iContext)
			{
				return false;
			}

			public virtual bool isChecked(String iCommandID, Object iContext)
			{
				return false;
			}
		}
	}
}
