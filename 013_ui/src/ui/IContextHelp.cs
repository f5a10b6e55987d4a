using System;
namespace LanmeFen.UI
{
	/// <summary>
    /// IContextHelp is an interface declaration that all pages that support context help should implement.
	/// </summary>

    public interface IContextHelp
    {
        HelpAnchor getAnchor();
    }

    public interface IErrorHandler
    {
        string parseError(Exception exc);
    }

    public interface IHelp
    {
        IContextHelp Help
        {
            get;
            set;
        }

    }

    public enum Severity
    {
        Success,
        Failed,
        Warning,
        Critical,
        ERROR,
        EXCEPTION,
        /// <summary>
        /// Error aliases ERROR (4). HIGH is 6, INTERNAL_ERROR 7 and SEVERE 8, so Fatal is 9.
        /// </summary>
        Error = ERROR,
        Fatal = SEVERE + 1,
        HIGH = EXCEPTION + 1,
        INTERNAL_ERROR,
        SEVERE
    };
}
