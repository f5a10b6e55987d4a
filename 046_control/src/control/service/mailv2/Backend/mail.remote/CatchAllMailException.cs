using System;
using Minonex.WVH;

namespace Minonex.Services.mail.Backend
{
    /// <summary>
    /// catch all mail exception is used to handle the exceptions which are not handled explicitly, rather other unknown common exceptions
    /// </summary>
    [Serializable]
    public
    class CatchAllMailException : SDPException
    {
        public
        CatchAllMailException(string apiname, string reason) : base(message, description, apiname, reason)
        {
        }
        public static readonly string message = SDPException._("MSGID_MAIL_2A16788A");
        public static readonly string description = "";
    }
}
