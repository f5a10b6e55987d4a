/*
 * Serializable status code plus per-mapping messages returned to remoting callers.
 */
using System;

namespace Minonex.Remoting.PHP
{
	[Serializable]
	public class PHPMapping
	{
		public int Number;
		public string[] Message;
		
		public PHPMapping()
		{
			Number = 0;
			Message = null;
		}
	}

}
