/*
 * Holds a column's actions in an untyped list. The + operator appends to the left collection
 * itself and returns it, so a += b grows a in place. FindAction returns the first action whose
 * ActionID matches exactly, or null.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;

namespace LanmeFen.UI.Fliplist
{
	/// <summary>
	/// Summary description for ActionsCollection.
	/// </summary>
	public class ActionsCollection : ArrayList
	{
		public ActionsCollection()
		{
		}


		public static ActionsCollection operator +(ActionsCollection actionsCol, IAction action )
		{
			actionsCol.Add( action );
			return actionsCol;
		}

		public static ActionsCollection operator +(ActionsCollection actionsCol, Action action )
		{
			actionsCol.Add( action );
			return actionsCol;
		}

		public IAction FindAction( string actionID )
		{
			foreach( IAction action in this )
			{
				if( action.ActionID == actionID )
				{
					return action;
				}
			}

			return null;
		}
	}
}
