/*
 * Turns server-side failures into SOAP faults that carry a structured ExceptionDetails record, and
 * defines the typed exceptions the services raise. SDPException builds its message from a message
 * id and arguments, records machine, thread and stack data into ExcDetails at construction, and
 * nests the details of inner exceptions as sub-errors. Process first normalizes foreign
 * exceptions: it unwraps reflection wrappers and maps COM error codes and SQL Server error numbers
 * to typed exceptions, copying the original's stack fields onto them. On the server,
 * TraceExtension calls PreSerialize just before a fault is written, which serializes ExcDetails
 * into the fault's detail XML. The many subclasses only supply a fixed message id, a description
 * and the arguments that fill the message's placeholders.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using LanmeFen.WVH;
// for logging
using LanmeFen;
using System.Data.SqlClient;
using System.Xml;
using System.Web.Services.Protocols;
using System.Threading;
using System.Data;
using System.Text.RegularExpressions;

namespace Minonex.WVH
{
    /// <summary>
    /// SOAP fault whose Message is String.Format(format, args) and whose fault code is xmlName. The
    /// XmlDocument handed to the base as Detail stays empty until PreSerialize appends a detail
    /// element holding the serialized ExcDetails.
    /// </summary>
    [Serializable]
		public class SDPException : SoapException
		{

        const BindingFlags bindingFlags = BindingFlags.Static | BindingFlags.DeclaredOnly |
                                          BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// String copies of the format arguments. GetExceptionDetails copies them into the details
        /// record while ExcDetails is still null during construction.
        /// </summary>
        string[] _args;
        string _format;
        string _description;

        /// <summary>
        /// A single fault code shared by every SDPException and subclass.
        /// </summary>
        static XmlQualifiedName xmlName = new XmlQualifiedName("SDPException");
        /// <summary>
        /// The same document the base class exposes as Detail, so anything PreSerialize appends
        /// appears in the fault that is sent.
        /// </summary>
        XmlDocument doc;

        /// <summary>
        /// The details record that is serialized into the fault and carried through runtime
        /// serialization. Sub-errors and warnings are appended to it after construction.
        /// </summary>
        public ExceptionDetails ExcDetails;

        /// <summary>
        /// String.Format runs in the base call before this body, so a format whose placeholders
        /// exceed args.Length throws before any field is set. The fields must be assigned before
        /// GetExceptionDetails(this), because that call reads _format, _args and _description while
        /// ExcDetails is still null.
        /// </summary>
        private SDPException (string format, string description, Object[] args, Exception innerException, XmlDocument doc) : base(String.Format(format, args), xmlName, "SDP", doc, innerException)
        {
            _format = format;
            _description = description;

            // Each argument is stored as a string (for example, an int instance of 3 becomes "3"),
            // so the details record serializes without needing the argument types.
            _args = new string[args.Length];
            for (int i=0;i<args.Length;i++)
            _args[i] = Convert.ToString(args[i]);
            this.doc = doc;
            // StackTrace is still null here because the exception has not been thrown yet.
            // PreSerialize later refreshes it from the thrown exception.
            ExcDetails = GetExceptionDetails(this);
        }

        /// <summary>
        /// Process(ref innerException) runs before the base constructor, so the stored
        /// InnerException is already unwrapped and translated. A null inner passes through Process
        /// as null. Each instance gets its own empty XmlDocument as its fault detail.
        /// </summary>
        public SDPException (Exception innerException, string message, string description, params Object[] args) : this (message, description, args, Process(ref innerException), new XmlDocument())
        {
        }

        /// <summary>
        /// Delegates with a null inner exception, so the details record has no sub-errors to begin
        /// with.
        /// </summary>
        public SDPException (string message, string description, params Object[] args) : this(null, message, description, args)
        {
        }

        /// <summary>
        /// Rebuilds an exception around an existing details record, for example one read back from
        /// serialized data. It has no inner exception and a null actor. doc is taken back from the
        /// base's Detail so that PreSerialize writes into the node the fault exposes.
        /// </summary>
        public SDPException (ExceptionDetails details) : base(String.Format(details.Format, details.Args), xmlName, null, new XmlDocument())
        {
            this.doc = (XmlDocument)Detail;
            this.ExcDetails = details;
        }

        /// <summary>
        /// Restores the details under the key "ExcDetails", which must match the key written by
        /// GetObjectData below.
        /// </summary>
        protected SDPException (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            ExcDetails = (ExceptionDetails)info.GetValue("ExcDetails", typeof(ExceptionDetails));
        }

        public override void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ExcDetails", ExcDetails);
        }

        /// <summary>
        /// For an SDPException that already has details, it returns that same record rather than a
        /// copy, with StackTrace refreshed. Otherwise it builds a new record and recurses once per
        /// InnerException link. Example: for a chain A→B→C of non-SDP exceptions, A's record holds
        /// B's record as a sub-error, and B's holds C's.
        /// </summary>
        private static ExceptionDetails GetExceptionDetails(Exception exn)
        {
            SDPException soapexn = exn as SDPException;

            if (soapexn != null && soapexn.ExcDetails != null)
            {
                soapexn.ExcDetails.StackTrace = exn.StackTrace;
                return soapexn.ExcDetails;
            }

            ExceptionDetails info;
            info = new ExceptionDetails();
            // These values describe the moment the details are built, which for an SDPException is
            // construction time, not throw time.
            info.DateTime = DateTime.Now;
            info.Machine = Environment.MachineName;
            info.Source = exn.Source;
            info.Type = exn.GetType().FullName;

            // Only reached for an SDPException whose ExcDetails is still null, which is the call
            // made from the private constructor.
            if (soapexn != null)
            {
                info.Format = soapexn._format;
                info.Args = soapexn._args;
                info.Description = soapexn._description;
            }
            else
            {
                // A foreign exception keeps its full Message as the format and has no arguments.
                info.Format = exn.Message;
                info.Args = new string[]{};
            }
            info.StackTrace = exn.StackTrace;
            // CallStack is the stack of the code that builds the record, whereas StackTrace is the
            // path the exception was thrown along.
            info.CallStack = Environment.StackTrace;
            info.AppDomain = AppDomain.CurrentDomain.FriendlyName;
            info.ThreadID = AppDomain.GetCurrentThreadId();
            info.Assembly = Assembly.GetExecutingAssembly().FullName;
            info.ThreadUser = Thread.CurrentPrincipal.ToString();

            // Inner exceptions become sub-errors, so a record nests as deep as the exception
            // chain.
            if ( exn.InnerException != null )
                info.suberrors.Add(GetExceptionDetails(exn.InnerException));
            return info;
        }

        /// <summary>
        /// Walks the chain past non-SDP links and stops at the first SDPException. That exception's
        /// PreSerialize continues the walk from its own inner exception, so every SDPException in
        /// the chain is processed, once per PreSerialize call.
        /// </summary>
        private static void PreserializeChain(Exception e)
        {
            for (; e != null; e = e.InnerException)
            {
                SDPException ue = e as SDPException;
                if (ue != null)
                {
                    ue.PreSerialize();
                    break;
                }
            }
        }

        /// <summary>
        /// Inner SDPExceptions are preserialized first. Because an outer record's sub-errors can
        /// hold the very same ExcDetails objects, their refreshed stack traces are included when
        /// this record is serialized just below. An XmlDocument accepts only one root element, so
        /// this method is meant to run once per exception.
        /// </summary>
        public new void PreSerialize()
        {
            // The exception has been thrown by now, so this captures the real throw path that was
            // still null at construction.
            this.ExcDetails.StackTrace = this.StackTrace;
            PreserializeChain(base.InnerException);

            XmlElement detail;
            detail = doc.CreateElement("", "detail", "");

            doc.AppendChild(detail);

            // The serializer's string output is parsed as XML by the fragment below, so it must be
            // well-formed markup.
            string detailString = MinonexFormatter.Serialize(ExcDetails);

            XmlDocumentFragment docFragment = doc.CreateDocumentFragment();
            docFragment.InnerXml = detailString;

            detail.AppendChild(docFragment);
        }

        /// <summary>
        /// Records a non-fatal problem without logging it and without changing Message.
        /// </summary>
        public void AddWarning(Exception e)
        {
            this.ExcDetails.warnings.Add(GetExceptionDetails(e));
        }

        /// <summary>
        /// Unlike AddWarning, this logs the entry first. For a foreign exception Description was
        /// never set, so the log line shows only the source followed by a colon.
        /// </summary>
        public void AddSuberror(Exception e)
        {
            ExceptionDetails details = GetExceptionDetails(e);
            LocalLog.Error(details.Source + ":" + details.Description);
            this.ExcDetails.suberrors.Add(details);
        }

        /// <summary>
        /// Reads four private fields of System.Exception by name through reflection. GetField
        /// returns null when a name is absent, and the GetValue call depends on each field
        /// existing.
        /// </summary>
        private static Hashtable SaveStackInfo(Exception e)
        {
            Hashtable info = new Hashtable();

            foreach (string fname in new string[]
                {"_stackTrace",
                    "_stackTraceString",
                    "_exceptionMethod",
                    "_exceptionMethodString"})
            {
                FieldInfo f = typeof(Exception).GetField(
                    fname,
                    BindingFlags.Instance |
                    BindingFlags.NonPublic);
                info[fname] = f.GetValue(e);
            }

            return info;
        }

        /// <summary>
        /// Writes the saved private fields onto another exception, so that it reports the stack of
        /// the exception it replaces.
        /// </summary>
        private static void SetStackInfo(Exception e, Hashtable info)
        {
            foreach (string fname in info.Keys)
            {
                FieldInfo f = typeof(Exception).GetField(
                    fname,
                    BindingFlags.Instance |
                    BindingFlags.NonPublic);
                f.SetValue(e, info[fname]);
            }
        }

        /// <summary>
        /// Returns either the input, possibly unwrapped, or a new typed exception that stands in
        /// for it. Because orig is passed by ref, the caller's variable is also moved to the
        /// unwrapped exception. A null input returns null.
        /// </summary>
        public static Exception Process(ref Exception orig)
        {
            Exception e = orig;

            // Unwraps any depth of reflection wrappers. For example,
            // TargetInvocationException(TargetInvocationException(SqlException)) leaves both e and
            // orig on the SqlException.
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                orig = e = e.InnerException;

            System.Runtime.InteropServices.COMException c = e as System.Runtime.InteropServices.COMException;

            if (c != null)
            {
                int error = c.ErrorCode;

                // This tests for an HRESULT in the Win32 facility. For example, ErrorCode
                // -2147024810 is 0x80070056: the mask yields 0x80070000, so the low 16 bits give
                // 0x56 = 86, which maps to InvalidPasswordException. The int is widened to long
                // with sign extension before masking, so the comparison still holds for negative
                // codes.
                if ((error & 0xffff0000L) == 0x80070000L)
                {
                    long err = (error & 0xffffL);

                    switch (err)
                    {
                        case 86:   // ERROR_INVALID_PASSWORD
                        case 2245: // NERR_PasswordTooShort
                            e = new InvalidPasswordException();
                            break;
                        case 5010: // ERROR_OBJECT_ALREADY_EXISTS
                            e = new ObjectAlreadyExistsException();
                            break;
                        case 1326: // ERROR_LOGON_FAILURE
                            e = new BadUserPasswordException();
                            break;
                        case 1331: // ERROR_ACCOUNT_DISABLED
                            e = new UserLoginDisabledException();
                            break;
                        case 1722: // RPC_S_SERVER_UNAVAILABLE
                        case 1726: // RPC_S_CALL_FAILED
                        case 1727: // RPC_S_CALL_FAILED_DNE
                            e = new COMTransportFailureException();
                            break;
                    }
                }
                else if (error == -1038086143)
                {
                    // Two specific whole-code matches outside the Win32 facility, each mapped to
                    // its own typed exception.
                    e = new COMTransportFailureException();
                }
                else if (error == -1073610728)
                {
                    e = new ADBusyException();
                }
            }

            // If the COM step did not replace e, it is still the unwrapped input, so a
            // SqlException thrown through reflection is still translated here.
            SqlException _sqle = e as SqlException;
            if (_sqle != null)
            {
                string colName;
                string tableName;

                // Placeholder names for the extracted table and column, shared by the SQL cases
                // below.
                colName = tableName = "(Unknown)";
                switch(_sqle.Number)
                {
                    case -2: // timeout on query execution
                        e = new DBTimeoutException();
                        break;
                    case 233:
                        // Captures the quoted column, then the quoted table, from the message
                        // text. For a message containing "column 'Name', table 'db.dbo.Users'",
                        // colName becomes "Name" and tableName becomes "db.dbo.Users", which the
                        // split below reduces to "Users".
                        Match match1 = Regex.Match(e.Message, ".* column '([^']+)'.* table '([^']+)'.*");
                        if (match1 != null)
                        {
                            colName = match1.Groups[1].Value;
                            tableName = match1.Groups[2].Value;
                            string[] str = tableName.Split('.');
                            // if it's of the form db.dbo.table, then just take "table"
                            if (str.Length != 1)
                                tableName = str[str.Length-1];
                        }
                        e = new DBIllegalNullException(tableName, colName);
                        break;

                    case 2601: // duplicate primary key
                    case 2627: // unique constraint violations
                        // Captures the quoted object name, which is not split, so a value such as
                        // "dbo.Users" stays qualified. The column argument is passed as an empty
                        // string.
                        Match match2 = Regex.Match(e.Message, ".* in object '([^']+)'.*");
                        if (match2 != null)
                            tableName = match2.Groups[1].Value;

                        e = new DBDuplicateKeyException(tableName, "");
                        break;

                    case 515: // null violations
                        // Same extraction as the 233 case: the column comes from group 1, and the
                        // table from group 2, reduced to its last dot-separated part.
                        Match match3 = Regex.Match(e.Message,".* column '([^']+)'.* table '([^']+)'.*");
                        if (match3 != null)
                        {
                            colName = match3.Groups[1].Value;
                            tableName = match3.Groups[2].Value;
                            string[] str = tableName.Split('.');
                            // if it's of the form db.dbo.table, then just take "table"
                            if (str.Length != 1)
                                tableName = str[str.Length-1];
                        }

                        e = new DBIllegalNullException(tableName, colName);
                        break;

                    default:
                        break;
                }
            }

            // Because orig followed the unwrapping, e != orig only when a typed exception replaced
            // the input. Only then are the stack fields copied across.
            if (e != orig)
                SetStackInfo(e, SaveStackInfo(orig));

            return e;
        }

        /// <summary>
        /// An SDPException passes through without being thrown. A null input also returns without
        /// throwing, because Process gives null and e still equals prerethrown. Any other exception
        /// is translated by Process and thrown.
        /// </summary>
        public static void Rethrow(Exception e)
        {
            Exception prerethrown = e;

            // Be careful; re-marshalling an SDPException just wastes time.
            if (e is SDPException)
                return;

            Exception e2 = null;

            if ((e2 = Process(ref e)) == null)
            {
                if (e == prerethrown)
                    return;
                e2 = e;
            }

            throw e2;
        }

        /// <summary>
        /// An SDPException, whether given directly or produced by translation, is returned as the
        /// same instance. Anything else becomes an InternalErrorException with the processed
        /// exception as its inner exception, and that constructor runs Process on the inner a
        /// second time.
        /// </summary>
        public static SDPException Wrap(Exception e)
        {
            e = Process(ref e);
            SDPException se;
            if ((se = e as SDPException) != null)
                return se;
            else
               return new InternalErrorException(_("MSGID_258E0AFD"), e);
        }

        /// <summary>
        /// True when any warning or sub-error was added, counting those that come from inner
        /// exceptions at construction.
        /// </summary>
        public bool HasSubExns()
        {
            return ( ExcDetails.warnings.Count != 0 ||
                    ExcDetails.suberrors.Count != 0 );
        }

        /// <summary>
        /// Returns its argument unchanged. Every message and description id in this file passes
        /// through it.
        /// </summary>
        public static string _(string inStr)
        {
            return inStr;
        }

		}

		/// <summary>
		/// The base constructor has already built ExcDetails, so the wrapper flag is set on the
		/// record that will be serialized.
		/// </summary>
		public class SDPWrapperException : SDPException
		{
        public SDPWrapperException(Exception e, string message, string description)
            : base(e, message, description, new object[]{})
            {
                ExcDetails.wrapper = true;
            }

		}

        /// <summary>
        /// Starts with no inner exception and no arguments. Its sub-errors and warnings stay empty
        /// until AddSuberror or AddWarning fills them.
        /// </summary>
        public class SDPMultipleException : SDPWrapperException
        {

            public SDPMultipleException()
                : base(null, "Multiple Exception", "Multiple Exception")
            {
        }

        }

        /// <summary>
        /// Interposes a MemoryStream between the SOAP framework and the real message stream.
        /// ProcessMessage copies data across at the deserialize and serialize stages, and on the
        /// server it preserializes SDPException faults.
        /// </summary>
        public class TraceExtension : SoapExtension
        {
            /// <summary>
            /// The buffer handed to the framework in place of the real stream.
            /// </summary>
            Stream inwardStream;
            /// <summary>
            /// The real stream that ChainStream received, which carries the message to or from the
            /// network.
            /// </summary>
            Stream outwardStream;
        /// <summary>
        /// No per-method state is needed, so null is returned and Initialize ignores it.
        /// </summary>
        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            return null;
        }

        public override object GetInitializer(Type WebServiceType)
        {
            return null;
        }

        public override void Initialize(object initializer)
        {
        }

        /// <summary>
        /// The framework then reads incoming data from, and writes outgoing data to, the returned
        /// MemoryStream. The copies in ProcessMessage move that data to and from the real stream.
        /// </summary>
        public override Stream ChainStream(Stream stream)
        {
            outwardStream = stream;
            inwardStream = new MemoryStream();
            return inwardStream;
        }

        public override void ProcessMessage(SoapMessage message)
        {
            StreamReader rd;
            StreamWriter wr;
            string msgString;
            // Server and client messages share this code, so only the fault-detail step is limited
            // to the server.
            bool serverside = message is SoapServerMessage;

            switch (message.Stage)
            {
                // Runs before the framework writes the fault, so the detail XML must be filled
                // here to appear in the response.
                case SoapMessageStage.BeforeSerialize:
                    // server side: exception was thrown in the web method
                    if (serverside)
                    {
                        SDPException exn = message.Exception as SDPException;
                        if (exn != null)
                            // StackTrace hasn't been decorated with the things
                            // we need.
                            exn.PreSerialize();
                    }
                    break;

                // Buffers the whole incoming message in memory. The reader and writer are only
                // flushed, never disposed, because disposing them would also close the wrapped
                // streams.
                case SoapMessageStage.BeforeDeserialize:
                    rd = new StreamReader(outwardStream);
                    wr = new StreamWriter(inwardStream);

                    // Read the incoming SOAP message from the outward stream
                    msgString = rd.ReadToEnd();

                    wr.Write(msgString);
                    wr.Flush();

                    // Need to reset the stream position to 0, so making it ready to read from beginning
                    inwardStream.Position = 0;
                    break;

                // The framework wrote into the buffer, so without this copy nothing would reach
                // the real stream. The position is rewound first because writing left it at the
                // end.
                case SoapMessageStage.AfterSerialize:

                    inwardStream.Position = 0;
                    rd = new StreamReader(inwardStream);
                    wr = new StreamWriter(outwardStream);

                    // Read the recently serialized SOAP message
                    msgString = rd.ReadToEnd();

                    wr.Write(msgString);
                    wr.Flush();
                    break;

                // On the server, logs the called method's name at error level once every request
                // has been deserialized.
                case SoapMessageStage.AfterDeserialize:
                    if (serverside)
                        LocalLog.Error("xxx no user for webservices " + message.MethodInfo.Name);
                    break;
            }
        }
        }

        /// <summary>
        /// Marks a class to use TraceExtension. Priority always reads 0, and the setter discards
        /// any value given.
        /// </summary>
        [AttributeUsage (AttributeTargets.Class)]
        public class TraceExtensionAttribute : SoapExtensionAttribute

        {
        public override Type ExtensionType
        {
            get { return typeof(TraceExtension); }
        }

        public override int Priority
        {
            get { return 0; }
            set {}
        }
        }

		#region certain internal errors
		/// <summary>
		/// Shared base for the internal-error types, with both constructor forms forwarded
		/// unchanged.
		/// </summary>
		public abstract class InternalErrorBaseException : SDPException
		{

		public InternalErrorBaseException( string message, string description, params Object[] args) : base(message, description, args)
        {
		}

		public InternalErrorBaseException(Exception innerException, string message, string description, params Object[] args) : base(innerException, message, description, args)
        {
		}
		}

		/// <summary>
		/// The reason becomes the single format argument {0} of the message.
		/// </summary>
		[Serializable]
		public class InternalErrorException : InternalErrorBaseException
		{
		public static readonly string message = SDPException._("MSGID_1002");
		public static readonly string description = SDPException._("MSGID_623");

		/// <summary>
		/// Built without an inner exception, so the details have no sub-errors.
		/// </summary>
		public InternalErrorException(string reason) : base(message, description, reason)
			{
			}

        /// <summary>
        /// Wrap uses this form, passing the already processed exception as the inner exception.
        /// </summary>
        public InternalErrorException(string reason, Exception innerException) : base (innerException, message, description, reason)
			{
			}
		}


		/// <summary>
		/// The reason string is the only format argument, and the description is empty.
		/// </summary>
		[Serializable]
		public class FailedByAdminAttributeException : InternalErrorBaseException
		{
		public static readonly string message = SDPException._("MSGID_2329B2C6");
		public static readonly string description = "";

		public FailedByAdminAttributeException(string reason) : base(message, description, reason)
			{
			}

        public FailedByAdminAttributeException(string reason, Exception innerException) : base (innerException, message, description, reason)
			{
			}
		}

		/// <summary>
		/// The action name fills the message's single placeholder.
		/// </summary>
		[Serializable]
		public class FailedByRequestException : InternalErrorBaseException
		{
		public static readonly string message = SDPException._("MSGID_565");
		public static readonly string description = SDPException._("MSGID_778");


		public FailedByRequestException(string action) : base(message, description, action)
			{
			}

		public FailedByRequestException(string action, Exception innerException) : base (innerException, message, description, action)
			{
			}
		}

		/// <summary>
		/// Same shape as FailedByRequestException, but with an empty description.
		/// </summary>
		[Serializable]
		public class FailedInIPAllocationException : InternalErrorBaseException
		{

		public static readonly string message = SDPException._("MSGID_1049");
		public static readonly string description = "";

		public FailedInIPAllocationException(string action) : base(message, description, action)
			{
			}

		public FailedInIPAllocationException(string action, Exception innerException) : base (innerException, message, description, action)
			{
			}
		}

		#endregion

		#region authentication failure exception
		/// <summary>
		/// Takes no format arguments, so its message must contain no placeholders.
		/// </summary>
		[Serializable]
		public class BadUserPasswordLoginException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_1098");
		public static readonly string description = "";

        public BadUserPasswordLoginException () : base(message, description)
            {
            }

        public BadUserPasswordLoginException (Exception innerException) : base(innerException, message, description)
        {
            }
         }
		/// <summary>
		/// Process produces this for Win32 error code 1326 carried in a COM error.
		/// </summary>
		[Serializable]
		public class BadUserPasswordException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_550");
		public static readonly string description = SDPException._("MSGID_311");

        public BadUserPasswordException () : base(message, description)
            {
            }

        public BadUserPasswordException (Exception innerException) : base(innerException, message, description)
        {
            }
         }

		/// <summary>
		/// The user name is the single format argument.
		/// </summary>
		[Serializable]
		public class InvalidUsernameException : SDPException
		{
			public static readonly string message = SDPException._("MSGID_1176");
			public static readonly string description = "";

			public InvalidUsernameException (string userName) : base(message, description, userName)
			{
			}

			public InvalidUsernameException (string userName, Exception innerException) : base(innerException, message, description, userName)
			{
			}
		}

		/// <summary>
		/// Takes no format arguments and has an empty description.
		/// </summary>
		[Serializable]
		public class DuplicateUserNameException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_58A677E");
		public static readonly string description = "";

        public DuplicateUserNameException () : base(message, description)
            {
            }

        public DuplicateUserNameException (Exception innerException) : base(innerException, message, description)
        {
            }
         }


		/// <summary>
		/// The short name is the single format argument.
		/// </summary>
		[Serializable]
		public class DuplicateShortnameException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_14182905");
		public static readonly string description = "";
			public DuplicateShortnameException(string shortname) : 
						base(message, description, shortname)
			{
			}
			
        public DuplicateShortnameException (string shortname, Exception innerException) : 
	                    base(innerException, message, description, shortname)
		    {
		    }
		 }  
         
		/// <summary>
		/// Process produces this for Win32 error code 1331 carried in a COM error.
		/// </summary>
		[Serializable]
		public class UserLoginDisabledException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_936");
		public static readonly string description = "";

        public UserLoginDisabledException () : base(message, description)
            {
            }

        public UserLoginDisabledException (Exception innerException) : base(innerException, message, description)
        {
            }
         }

    /// <summary>
    /// Takes no format arguments and has an empty description.
    /// </summary>
    [Serializable]
    public class OrganizationLoginDisabledException : SDPException
        {
        public static readonly string message = SDPException._("MSGID_1085");
        public static readonly string description = "";

        public OrganizationLoginDisabledException () : base(message, description)
            {
            }

        public OrganizationLoginDisabledException (Exception innerException) : base(innerException, message, description)
        {
            }
        }
		#endregion

		#region COM/MSDTC exception
		/// <summary>
		/// Shares its message id with TemporaryBackendFailureException, so the two differ only in
		/// description.
		/// </summary>
		[Serializable]
		public class BackendFailureException : SDPException
		{
			public static readonly string message = SDPException._("MSGID_840");
			public static readonly string description = SDPException._("MSGID_1156");

			public BackendFailureException () : base(message, description)
				{
				}

			public BackendFailureException (Exception innerException) : 
				base(innerException, message, description)
				{
				}
		}

		/// <summary>
		/// Same message as BackendFailureException, with its own description.
		/// </summary>
		[Serializable]
		public class TemporaryBackendFailureException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_840");
			public static readonly string description = SDPException._("MSGID_185");

			public TemporaryBackendFailureException () : base(message, description)
			{
			}

		public TemporaryBackendFailureException (Exception innerException) : 
				base(innerException, message, description)
			{
			}
		}

		/// <summary>
		/// Process produces this for the three RPC failure codes and for one specific whole COM
		/// error code.
		/// </summary>
		[Serializable]
		public class COMTransportFailureException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_647");
		public static readonly string description = "";

			public COMTransportFailureException() : base(message, description)
				{
				}

			public COMTransportFailureException(Exception innerException) : 
				base(innerException, message, description)
				{
				}
		}


		#endregion

		#region database exception
		/// <summary>
		/// Abstract base for the database errors, with both constructor forms forwarded unchanged.
		/// </summary>
		public abstract class DBException : SDPException
		{
		public DBException( string message, string description, params Object[] args) : base(message, description, args)
        {
		}

		public DBException(Exception innerException, string message, string description, params Object[] args) : base(innerException, message, description, args)
        {
		}
		}

		/// <summary>
		/// Shares its description id with DBNoMatchInnerException, and where is the single
		/// argument.
		/// </summary>
		[Serializable]
		public class DBAmbiguousMatchException : DBException
		{
		public static readonly string message = SDPException._("MSGID_458");
		public static readonly string description = SDPException._("MSGID_1180");

			public DBAmbiguousMatchException(string where) : base(message, description, where)
			{
			}

			public DBAmbiguousMatchException(string where, Exception innerException) : base(innerException, message, description, where)
			{
			}
		}


		/// <summary>
		/// Uses the same description id as DBAmbiguousMatchException, with a different message.
		/// </summary>
		[Serializable]
		public class DBNoMatchInnerException : DBException
		{
		public static readonly string message = SDPException._("MSGID_1115");
		public static readonly string description = SDPException._("MSGID_1180");

			public DBNoMatchInnerException(string where) : base(message, description, where)
			{
			}

			public DBNoMatchInnerException(string where, Exception innerException) : base(innerException, message, description, where)
			{
			}
		}

		/// <summary>
		/// Takes no format arguments.
		/// </summary>
		[Serializable]
		public class DBNoMatchException : DBException
		{
		public static readonly string message = SDPException._("MSGID_272");
		public static readonly string description = SDPException._("MSGID_520");

			public DBNoMatchException () : base(message, description)
				{
				}

			public DBNoMatchException (Exception innerException) : base(innerException, message, description)
				{
				}

		}

		/// <summary>
		/// The table fills {0} and the column fills {1}. When Process creates this from SQL errors
		/// 2601 or 2627, the column is an empty string.
		/// </summary>
		[Serializable]
		public class DBDuplicateKeyException : DBException
		{
		public static readonly string message = SDPException._("MSGID_600");
		public static readonly string description = "";

		public DBDuplicateKeyException(string table, string column) : base(message, description, table, column)
			{
			}

		public DBDuplicateKeyException(string table, string column, Exception innerException) : base(innerException, message, description, table, column)
			{
			}
		}

		/// <summary>
		/// The table fills {0} and the field fills {1}. Process creates this from SQL errors 233
		/// and 515, using the names parsed from the error text.
		/// </summary>
		[Serializable]
		public class DBIllegalNullException : DBException
		{
		public static readonly string message = SDPException._("MSGID_646");
		public static readonly string description = "";

		public DBIllegalNullException(string table, string field) : base(message, description, table, field)
			{
			}

		public DBIllegalNullException(string table, string field, Exception innerException) : base(innerException, message, description, table, field)
			{
			}
		}

		/// <summary>
		/// Process produces this for SqlException number -2.
		/// </summary>
		[Serializable]
		public class DBTimeoutException : DBException
		{
		public static readonly string message = SDPException._("MSGID_674");
		public static readonly string description = "";

		public DBTimeoutException(): base(message, description)
			{
			}

		public DBTimeoutException(Exception innerException) : base (innerException, message, description)
			{
			}
		}
		#endregion

		#region service start/stop exception

		/// <summary>
		/// Takes no format arguments and has an empty description.
		/// </summary>
		[Serializable]
		public class TargetResellerNotSpecifiedException : SDPException
		{
			public static readonly string message = SDPException._("MSGID_1094");
			public static readonly string description = "";

			public TargetResellerNotSpecifiedException () : base(message, description)
				{
				}

			public TargetResellerNotSpecifiedException (Exception innerException) : base(innerException, message, description)
				{
				}
		}

        /// <summary>
        /// The service, the instance and the server fill {0}, {1} and {2}. The int instance is
        /// stored as its string form in the details.
        /// </summary>
        [Serializable]
        public class StartServiceFailedException : SDPException
            {
            public static readonly string message = SDPException._("MSGID_845");
            public static readonly string description = "";

            public StartServiceFailedException(string service, int instance, string server) : base(message, description, service, instance, server)
                {
                }

            public StartServiceFailedException(string service, int instance, string server, Exception innerException) : base(innerException, message, description, service, instance, server)
                {
                }
            }

        /// <summary>
        /// Same three arguments as StartServiceFailedException, in the same order.
        /// </summary>
        [Serializable]
        public class StopServiceFailedException : SDPException
            {
            public static readonly string message = SDPException._("MSGID_690");
            public static readonly string description = "";

            public StopServiceFailedException(string service, int instance, string server) : base(message, description, service, instance, server)
                {
                }

            public StopServiceFailedException(string service, int instance, string server, Exception innerException) : base(innerException, message, description, service, instance, server)
                {
                }
            }

        /// <summary>
        /// Same arguments as the start and stop failures, but with a non-empty description.
        /// </summary>
        [Serializable]
        public class StartStopServiceTimeoutException : SDPException
            {

            public static readonly string message = SDPException._("MSGID_764");
            public static readonly string description = SDPException._("MSGID_951");

            public StartStopServiceTimeoutException(string service, int instance, string server) : base(message, description, service, instance, server)
                {
                }

            public StartStopServiceTimeoutException(string service, int instance, string server, Exception innerException) : base(innerException, message, description, service, instance, server)
                {
                }
            }
		#endregion

        #region File System

        /// <summary>
        /// The where string is the single format argument.
        /// </summary>
        [Serializable]
        public class DirectoryExistsException : SDPException
            {
                public static readonly string message = SDPException._("MSGID_356");
                public static readonly string description = "";

                public DirectoryExistsException(string where) : base(message, description, where)
                {
                }

                public DirectoryExistsException(string where, Exception innerException) : base(innerException, message, description, where)
                {
                }
            }

        /// <summary>
        /// Same shape as the directory exceptions, with where as the only argument.
        /// </summary>
        [Serializable]
		public class DuplicateHostHeaderException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_608");
		public static readonly string description = "";

			public DuplicateHostHeaderException(string where) : base(message, description, where)
			{
			}

			public DuplicateHostHeaderException(string where, Exception innerException) : base(innerException, message, description, where)
			{
			}
		}

        /// <summary>
        /// The where string is the single format argument.
        /// </summary>
        [Serializable]
        public class DirectoryMissingException : SDPException
            {
                public static readonly string message = SDPException._("MSGID_866");
                public static readonly string description = "";

                public DirectoryMissingException(string where) : base(message, description, where)
                {
                }

                public DirectoryMissingException(string where, Exception innerException) : base(innerException, message, description, where)
                {
                }
            }
        #endregion

        #region IIS

        /// <summary>
        /// The where string is the single format argument.
        /// </summary>
        [Serializable]
        public class DuplicateSubDomainsException: SDPException
            {
            public static readonly string message = SDPException._("MSGID_539");
            public static readonly string description = "";

            public DuplicateSubDomainsException(string where) : base(message, description, where)
                {
                }

            public DuplicateSubDomainsException(string where, Exception innerException) : base(innerException, message, description, where)
                {
            }
            }

        /// <summary>
        /// The where string is the single format argument.
        /// </summary>
        [Serializable]
        public class SubDomainQuotaExceededException: SDPException
        {
        public static readonly string message = SDPException._("MSGID_507");
        public static readonly string description = "";

            public SubDomainQuotaExceededException(string where) : base(message, description, where)
                {
                }

            public SubDomainQuotaExceededException(string where, Exception innerException) : base(innerException, message, description, where)
                {
                }
            }

        /// <summary>
        /// The where string is the single format argument.
        /// </summary>
        [Serializable]
        public class InvalidSubDomainException : SDPException
            {
                public static readonly string message = SDPException._("MSGID_998");
                public static readonly string description = "";

                public InvalidSubDomainException(string where) : base(message, description, where)
                {
                }

                public InvalidSubDomainException(string where, Exception innerException) : base(innerException, message, description, where)
                {
                }
            }

		#endregion

		#region SQL Server exception

		/// <summary>
		/// The where string is the single format argument.
		/// </summary>
		[Serializable]
		public class AccessQuotaExceededException : SDPException
			{
			public static readonly string message = SDPException._("MSGID_1118");
			public static readonly string description = "";

			public AccessQuotaExceededException (string where) : base(message, description, where)
				{
				}

			public AccessQuotaExceededException (string where, Exception innerException) : base(innerException, message, description, where)
				{
				}
			}

		/// <summary>
		/// The where string is the single format argument.
		/// </summary>
		[Serializable]
		public class SQLQuotaExceededException : SDPException
			{
		public static readonly string message = SDPException._("MSGID_1024");
		public static readonly string description = "";

			public SQLQuotaExceededException (string where) : base(message, description, where)
				{
				}

			public SQLQuotaExceededException (string where, Exception innerException) : base(innerException, message, description, where)
				{
				}
			}

		/// <summary>
		/// The where string is the single format argument.
		/// </summary>
		[Serializable]
		public class InvalidDSNNameException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_740");
		public static readonly string description = "";

			public InvalidDSNNameException (string where) : base(message, description, where)
				{
				}

			public InvalidDSNNameException (string where, Exception innerException) : base(innerException, message, description, where)
				{
				}
		}

		/// <summary>
		/// The where string is the single format argument.
		/// </summary>
		[Serializable]
		public class InvalidSQLServerException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_822");
		public static readonly string description = "";

			public InvalidSQLServerException (string where) : base(message, description, where)
				{
				}

			public InvalidSQLServerException (string where, Exception innerException) : base(innerException, message, description, where)
				{
				}
		}

		/// <summary>
		/// The where string is the single format argument.
		/// </summary>
		[Serializable]
		public class InvalidDefaultDatabaseException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_1064");
		public static readonly string description = "";

			public InvalidDefaultDatabaseException (string where) : base(message, description, where)
				{
				}

			public InvalidDefaultDatabaseException (string where, Exception innerException) : base(innerException, message, description, where)
				{
				}
		}

		/// <summary>
		/// The where string fills {0} and the error text fills {1}.
		/// </summary>
		[Serializable]
		public class ProvisioningServerException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_928");
		public static readonly string description = "";

			public ProvisioningServerException (string where, string error) : base(message, description, where, error)
				{
				}

			public ProvisioningServerException (string where, string error, Exception innerException) : base(innerException, message, description, where, error)
				{
				}
		}


		/// <summary>
		/// Shares its message id with CatchAllW3SvcException, and the general exception text is the
		/// single argument.
		/// </summary>
		[Serializable]
		public class CatchAllODBCException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_426");
		public static readonly string description = "";

			public CatchAllODBCException(string generalexception) : base(message, description, generalexception)
				{
				}
			public CatchAllODBCException (string generalexception, Exception innerException) : base(innerException, message, description, generalexception)
				{
				}

		}

		#endregion

        /// <summary>
        /// The directory path is the single format argument.
        /// </summary>
        [Serializable]
        public class InvalidVirtualDirectoryPathException : SDPException
        {
			public static readonly string message = SDPException._("MSGID_1114");
            public static readonly string description = "";

            public InvalidVirtualDirectoryPathException(string directory) : 
									base(message, description, directory)
            {
            }
		 	
            public InvalidVirtualDirectoryPathException(string directory, Exception innerException) 
			                              : base(innerException, message, description, directory)
            {
            }
         }

		/// <summary>
		/// Same message id and argument shape as CatchAllODBCException.
		/// </summary>
		[Serializable]
		public class CatchAllW3SvcException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_426");
		public static readonly string description = "";

			public CatchAllW3SvcException(string generalexception) : base(message, description, generalexception)
				{
				}
			public CatchAllW3SvcException (string generalexception, Exception innerException) : base(innerException, message, description, generalexception)
				{
				}

		}

		/// <summary>
		/// Takes no format arguments.
		/// </summary>
		[Serializable]
		public class SetAdminInfoException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_973");
		public static readonly string description = "";

			public SetAdminInfoException () : base(message, description)
				{
				}

			public SetAdminInfoException (Exception innerException) : base(innerException, message, description)
				{
				}
		}


		/// <summary>
		/// Takes no format arguments.
		/// </summary>
		[Serializable]
		public class SetAdminPasswordException : SDPException
		{
		public static readonly string message = SDPException._("MSGID_143");
		public static readonly string description = "";

			public SetAdminPasswordException () : base(message, description)
				{
				}

			public SetAdminPasswordException (Exception innerException) : base(innerException, message, description)
				{
				}
		}

		 #region validation exception

        /// <summary>
        /// The field name is the single format argument.
        /// </summary>
        [Serializable]
        public class FieldValidationException : SDPException
        {
			public static readonly string message = SDPException._("MSGID_232");
            public static readonly string description = "";

            public FieldValidationException(string fieldName) :
									base(message, description, fieldName)
            {
            }


            public FieldValidationException(string fieldName, Exception innerException) :
							base(innerException, message, description, fieldName)
            {
            }
        }

        /// <summary>
        /// This and the validation types below take no format arguments and have empty
        /// descriptions.
        /// </summary>
        [Serializable]
        public class ValidationRequiredButNullException : SDPException
			{
			public static readonly string message = SDPException._("MSGID_702");
            public static readonly string description = "";

            public ValidationRequiredButNullException () : base(message, description)
                {
                }

            public ValidationRequiredButNullException (Exception innerException) : base(innerException, message, description)
                {
                }
        }

        [Serializable]
        public class ValidationRequiredButEmptyException : SDPException
			{
			public static readonly string message = SDPException._("MSGID_1174");
            public static readonly string description = "";

            public ValidationRequiredButEmptyException () : base(message, description)
                {
                }

            public ValidationRequiredButEmptyException (Exception innerException) : base(innerException, message, description)
                {
                }
        }

        [Serializable]
        public class ValidationRequiredStringException : SDPException
			{
			public static readonly string message = SDPException._("MSGID_200");
            public static readonly string description = "";

            public ValidationRequiredStringException () : base(message, description)
                {
                }

            public ValidationRequiredStringException (Exception innerException) : base(innerException, message, description)
                {
                }
        }

        [Serializable]
        public class ValidationRoleTypeException : SDPException
			{
			public static readonly string message = SDPException._("MSGID_819");
            public static readonly string description = "";

            public ValidationRoleTypeException() : base(message, description)
                {
                }

            public ValidationRoleTypeException(Exception innerException) : base(innerException, message, description)
                {
                }
        }

        [Serializable]
        public class ValidationIntIDException : SDPException
			{
			public static readonly string message = SDPException._("MSGID_1122");
            public static readonly string description = "";

            public ValidationIntIDException() : base(message, description)
                {
                }

            public ValidationIntIDException(Exception innerException) : base(innerException, message, description)
                {
                }
        }

        [Serializable]
        public class ValidationEmailException : SDPException
			{
			public static readonly string message = SDPException._("MSGID_742");
            public static readonly string description = "";

            public ValidationEmailException() : base(message, description)
                {
                }

            public ValidationEmailException(Exception innerException) : base(innerException, message, description)
                {
                }
        }

        /// <summary>
        /// Takes no format arguments, like the other validation exceptions here.
        /// </summary>
        [Serializable]
        public class ValidationEmailInvalidCharsException : SDPException
			{
			public static readonly string message = SDPException._("MSGID_183");
            public static readonly string description = "";

            public ValidationEmailInvalidCharsException() : base(message, description)
                {
                }

            public ValidationEmailInvalidCharsException(Exception innerException) : base(innerException, message, description)
                {
                }
        }

		#endregion
}
