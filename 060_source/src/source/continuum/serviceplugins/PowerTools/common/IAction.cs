/*
 * Declares the operation kinds and the action contract: execute, roll back, carry state.
 */
using System.Collections;

namespace Minonex.Services.PowerTools
{
	public enum ActionType {INSTALL, EDIT, REMOVE, EXPORT, IMPORT};

	public interface IAction
	{
		void Execute(PowerTool pt);
		void Rollback(PowerTool pt);
		IDictionary State { get;set; }
	}
}
