namespace Minonex.WinPro.CLI
{
	/// <summary>
	/// What a command-line tool's Main returns: 0 when the operation was done, 1 when the
	/// arguments were wrong or the operation failed (the codes the other tools return).
	/// </summary>
	public enum HandlerExitCode
	{
		Success = 0,
		InvalidArgument = 1,
	}
}
