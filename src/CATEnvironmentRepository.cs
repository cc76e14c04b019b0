using System;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;
using com.quavanex.catjsystem.catjsyenv;
using com.quavanex.catjdialog;
namespace com.quavanex.catjsystem.catjsyadmin
{
	
	/// <summary>
	/// Option repository over one named environment; edits stay in memory until flush saves them.
	/// </summary>
	public class CATEnvironmentRepository:CATOptionRepository
	{
		
		private CATEnvironment _manager;
		
		
		/// <summary>
		/// If opening the environment fails, the error is printed and thrown to the caller.
		/// </summary>
		public CATEnvironmentRepository(System.String iEnv):base()
		{
			try
			{
				_manager = new CATEnvironment(iEnv);
			}
			catch (CATEnvException e)
			{
				e.printStackTrace();
				throw e;
			}
		}
		
		/// <summary>
		/// Saves whatever the environment holds; session and admin flag are not used. A failed save
		/// is printed and thrown to the caller.
		/// </summary>
		public override void  flush(CATSession iSession, bool isAdmin)
		{
			try
			{
				_manager.save();
			}
			catch (CATEnvException e)
			{
				e.printStackTrace();
				throw e;
			}
		}
		
		public override void  cancel(CATSession iSession, bool isAdmin)
		{
		}
		
		public virtual int getVariablesLength()
		{
			return _manager.getVariables().Length;
		}
		
		
		/// <summary>
		/// An unset variable yields the caller's default.
		/// </summary>
		public virtual System.String getValue(System.String iKey, System.String iDefault)
		{
			return _manager.getValue(iKey, iDefault);
		}
		
		/// <summary>
		/// The change notification is sent after the value is stored, so listeners read the new
		/// value.
		/// </summary>
		public virtual void  setValue(System.String iKey, System.String iValue)
		{
			_manager.setValue(iKey, iValue);
			sendNotification(getValueChangedNotification());
		}
		
		public virtual System.String[] getVariables()
		{
			return _manager.getVariables();
		}
		
		public virtual void  delVariable(System.String iKey)
		{
			_manager.delVariable(iKey);
			sendNotification(getValueChangedNotification());
		}
	}
}
