/*
 * Names the three permission actions: add, set and remove.
 */
using System.Security;
using System.Security.AccessControl;

namespace Minonex.Services.PowerTools
{
	public enum PermissionActionType {ADD, SET, REMOVE};	
}
