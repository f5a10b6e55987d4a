using System;
using System.Collections;

namespace LanmeFen
{
	/// <summary>
	/// What is kept of an exception to show or log it elsewhere (in the action log,
	/// in a SOAP fault's detail): the message format and its arguments, description,
	/// type, where and when it was raised, its stack, the errors under it (suberrors)
	/// and the warnings collected with it. wrapper marks a detail that only groups
	/// others and has no message of its own.
	/// </summary>
	[Serializable]
	public class ExceptionDetails
	{
		public string Format;
		public string[] Args;
		public string Description;
		public string Type;
		public string Source;
		public string StackTrace;
		public string CallStack;
		public DateTime DateTime;
		public string Machine;
		public string AppDomain;
		public string Assembly;
		public int ThreadID;
		public string ThreadUser;
		public bool wrapper;
		public ArrayList suberrors = new ArrayList();
		public ArrayList warnings = new ArrayList();
	}
}
