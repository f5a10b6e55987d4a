using System;

namespace w3svcCommon
{
	/// <summary>
	/// The IIS side of the w3svc plug-in as its front-end wrappers name it (alias IIS): virtual
	/// directory paths are relative to the site's root, without a leading '/' (the root is '/').
	/// </summary>
	public class IIS
	{
	}
}
