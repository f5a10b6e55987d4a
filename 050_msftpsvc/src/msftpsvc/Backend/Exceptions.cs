/*
 * Defines the exceptions the FTP backend raises when it provisions, updates, suspends, resumes,
 * refreshes or destroys organizations and users, and when it creates or deletes directories. Each
 * type derives from SDPException and holds a message template and an empty description. It passes
 * both to the base constructor, followed by its own string arguments. Every type has two
 * constructors: one takes only the context strings, and the other also takes an inner exception,
 * which it hands to the base first. The base receives the arguments in the order each constructor
 * lists them, and a template with {0} and {1}, as in the first two types, depends on that order.
 */
using System;
using Minonex.WVH;

namespace Minonex.Services.msftpsvc.Backend
{
    /// <summary>
    /// Raised when the organization's FTP user limit blocks a new user. The constructor passes org
    /// before user, so org fills {0} and user fills {1}, even though the message mentions the user
    /// first.
    /// </summary>
    [Serializable()]
    public class MaxFtpUsersReachedException : SDPException
    {
        /// <summary>
        /// This template is a literal, so it can be const. The later types obtain theirs through _
        /// when the type is initialized, which needs static readonly instead.
        /// </summary>
        public const string message = "Unable to provision FTP service for user : {1}. Maximum allowed FTP users reached for organization : {0}.";
        public const string description = "";
        public MaxFtpUsersReachedException(string org, string user) : base(message,description, org,user) {}
        public MaxFtpUsersReachedException(string org, string user, Exception innerException) : base(innerException, message, description, org, user) {}
    }

    [Serializable()]
    public class FTPOrgProvisionInvalidPortException : SDPException
    {
        /// <summary>
        /// Raised when a port kept for IP-based sites is requested for a name-based site. The org
        /// fills {0}, and the port, which is already a string, fills {1}.
        /// </summary>
        public const string message = "Unable to provision the organization : {0}. Unable to assign port {1} for name based site. This can be used by IP based sites only.";
        public const string description = "";
        public FTPOrgProvisionInvalidPortException(string org, string port) : base(message,description, org, port) {}
        public FTPOrgProvisionInvalidPortException(string org, string port, Exception innerException) : base(innerException, message, description, org, port) {}
    }

    [Serializable()]
    public class FTPOrgProvisionException : SDPException
    {
        /// <summary>
        /// The message is fetched once through _ with this key, when the type is first used. The
        /// exception carries only the organization name.
        /// </summary>
        public static readonly string message = _("MSGID_1087");
        public static readonly string description = "";
        public FTPOrgProvisionException(string org) : base(message, description, org) { }
        public FTPOrgProvisionException(string org, Exception innerException) : base(innerException, message, description, org ) { }
    }

    [Serializable()]
    public class FTPOrgUpdateException : SDPException
    {
        /// <summary>
        /// Unlike the other types, this one passes English text to _ rather than a message key.
        /// </summary>
        public static readonly string message = _("Unable to edit FTP properties");
        public static readonly string description = "";

        /// <summary>
        /// Takes only the organization. FtpOrgUpdateException further down is a separate type whose
        /// name differs only in letter case, and it takes a server and an organization, so check
        /// which one a catch clause names.
        /// </summary>
        public FTPOrgUpdateException(string org) :  base(message, description, org ) { }
        public FTPOrgUpdateException(string org, Exception innerException) : base(innerException, message, description, org ) { }
    }

    [Serializable()]
    public class FTPOrgDestroyException : SDPException
    {
        public static readonly string message = _("MSGID_693");
        public static readonly string description = "";
        public FTPOrgDestroyException(string org) : base(message, description, org) { }
        public FTPOrgDestroyException(string org, Exception innerException) : base(innerException, message, description, org) { }
    }

    [Serializable()]
    public class FtpUserProvisionException : SDPException
    {
        public static readonly string message = _("MSGID_687");
        public static readonly string description = "";
        /// <summary>
        /// User provisioning failures carry the organization first and the user second, the same
        /// order as MaxFtpUsersReachedException.
        /// </summary>
        public FtpUserProvisionException(string org, string user) :  base(message, description, org, user) { }
        public FtpUserProvisionException(string org, string user, Exception innerException) : base(innerException, message, description, org, user) { }
    }

    [Serializable()]
    public class FtpUserDestroyException : SDPException
    {
        public static readonly string message = _("MSGID_290");
        public static readonly string description = "";
        /// <summary>
        /// User destruction uses the same organization-then-user order as provisioning.
        /// </summary>
        public FtpUserDestroyException(string org, string user) :  base(message, description, org, user) { }
        public FtpUserDestroyException(string org, string user, Exception innerException) : base(innerException, message, description, org, user) { }
    }

    [Serializable()]
    public class FtpUserUpdateException : SDPException
    {
        public static readonly string message = _("MSGID_125");
        public static readonly string description = "";

        /// <summary>
        /// The user-level update, service, suspend, resume and refresh exceptions take only the
        /// user name, with no organization.
        /// </summary>
        public FtpUserUpdateException(string user) : base(message, description, user) { }
        public FtpUserUpdateException(string user, Exception innerException) : base(innerException, message, description, user) { }
    }

    [Serializable()]
    public class FtpUserSvcException : SDPException
    {
        public static readonly string message = _("MSGID_704");
        public static readonly string description = "";

        public FtpUserSvcException(string user) : base(message, description, user) { }
        public FtpUserSvcException(string user, Exception innerException) : base(innerException, message, description, user) { }
    }

    [Serializable()]
    public class FtpOrgSuspendException : SDPException
    {
        public static readonly string message = _("MSGID_316");
        public static readonly string description = "";

        /// <summary>
        /// The organization-level suspend, resume, refresh and update exceptions put the server
        /// first and the organization second.
        /// </summary>
        public FtpOrgSuspendException(string server, string org) : base(message, description, server, org) { }
        public FtpOrgSuspendException(string server, string org, Exception innerException) : base(innerException, message, description, server, org) { }
    }

    [Serializable()]
    public class FtpOrgResumeException : SDPException
    {
        public static readonly string message = _("MSGID_927");
        public static readonly string description = "";

        public FtpOrgResumeException(string server, string org) : base(message, description, server, org) { }
        public FtpOrgResumeException(string server, string org, Exception innerException) : base(innerException, message, description, server, org) { }
    }
    [Serializable()]
    public class FtpOrgRefreshException : SDPException
    {
        public static readonly string message = _("MSGID_338");
        public static readonly string description = "";

        public FtpOrgRefreshException(string server, string org) : base(message, description, server, org) { }
        public FtpOrgRefreshException(string server, string org, Exception innerException) : base(innerException, message, description, server, org) { }
    }

    [Serializable()]
    public class FtpOrgUpdateException : SDPException
    {
        public static readonly string message = _("MSGID_174");
        public static readonly string description = "";

        /// <summary>
        /// This is the server-plus-organization variant, distinct from FTPOrgUpdateException above.
        /// </summary>
        public FtpOrgUpdateException(string server, string org) : base(message, description, server, org) { }
        public FtpOrgUpdateException(string server, string org, Exception innerException) : base(innerException, message, description, server, org) { }
    }

    [Serializable()]
    public class FSDeleteDirException : SDPException
    {
        public static readonly string message = _("MSGID_493");
        public static readonly string description = "";

        /// <summary>
        /// Directory exceptions take the server first and the directory path second.
        /// </summary>
        public FSDeleteDirException(string server, string dir) : base(message, description, server, dir) { }
        public FSDeleteDirException(string server, string dir, Exception innerException) : base(innerException, message, description, server, dir) { }
    }

    [Serializable()]
    public class FtpCreateDirException : SDPException
    {
        public static readonly string message = _("MSGID_317");
        public static readonly string description = "";

        public FtpCreateDirException(string server, string dir) : base(message, description, server, dir) { }
        public FtpCreateDirException(string server, string dir, Exception innerException) : base(innerException, message, description, server, dir) { }
    }

    [Serializable()]
    public class FtpUserResumeException : SDPException
    {
        /// <summary>
        /// Has the same single-argument shape as FtpUserSuspendException and
        /// FtpUserRefreshException below.
        /// </summary>
        public static readonly string message = _("MSGID_1162");
        public static readonly string description = "";

        public FtpUserResumeException(string user) : base(message, description, user) { }
        public FtpUserResumeException(string user, Exception innerException) : base(innerException, message, description, user) { }
    }

    [Serializable()]
    public class FtpUserSuspendException : SDPException
    {
        public static readonly string message = _("MSGID_107");
        public static readonly string description = "";

        public FtpUserSuspendException(string user) : base(message, description, user) { }
        public FtpUserSuspendException(string user, Exception innerException) : base(innerException, message, description, user) { }
    }

    [Serializable()]
    public class FtpUserRefreshException : SDPException
    {
        public static readonly string message = _("MSGID_637");
        public static readonly string description = "";

        /// <summary>
        /// When wrapping a failing backend call, use the second constructor so the cause reaches
        /// the base class as the inner exception.
        /// </summary>
        public FtpUserRefreshException(string user) : base(message, description, user) { }
        public FtpUserRefreshException(string user, Exception innerException) : base(innerException, message, description, user) { }
    }
}
