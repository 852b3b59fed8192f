/*
 * Base ITask. Exec runs ExecImpl and marks completion when it returns true; an exception is stored
 * in Err and still counts as completed. Terminate only raises the terminated sign, which ExecImpl
 * overrides can check.
 */
using System;

namespace BELLERO
{
	public class Task : ITask
	{
		public bool isCompleted = false;
		protected TerminateSign terminated = new TerminateSign();
		public System.Exception Err;

		public virtual void Terminate() { terminated.set(); }
		public virtual void Exec()
		{
			isCompleted = false;
			try
			{
				if (ExecImpl()) isCompleted = true;
			}
			catch (System.Exception err)
			{
				Err = err;
				isCompleted = true;
			}
		}
		public virtual bool ExecImpl() { return true; }

		public bool IsCompleted { get { return isCompleted; } }
	}
}
