/*
 * Holds two public static string fields; they are not readonly, so any code can reassign them and
 * later readers see the new values.
 */
namespace LanmeFen 
{
 	public class LogNames 
	{
		public static string	appDir 	= "eTraceLogs";
		public static string	appName	= "App_";
	}
}
