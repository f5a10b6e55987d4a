/*
 * Defines a family of resource-manager exceptions rooted in an abstract RMException, which only
 * forwards a message, a description, an optional inner exception and a params argument list to
 * SDPException. Almost every subclass fills its message and description once, in static readonly
 * fields, by passing message ID strings to SDPException.@_, and then passes those fields to the
 * base together with its own constructor values. Each subclass has exactly two constructors: one
 * takes only context values, and the other also takes an inner exception, which it moves to the
 * front of the base call. No subclass adds instance fields.
 */
using System;

using LanmeFen;

namespace Minonex.WVH
{
	/// <summary>
	/// Being abstract, it cannot be thrown directly; both constructors pass their arguments to the
	/// base unchanged, and params lets callers supply any number of context values, including none.
	/// </summary>
	public abstract class RMException : SDPException
	{
		public RMException(string message, string description, params object[] args) :
			base(message, description, args) {}
		/// <summary>
		/// The inner exception comes first so that the params array can stay as the last parameter,
		/// matching the base call it forwards to.
		/// </summary>
		public RMException(Exception innerException, string message, string description, params object[] args) :
			base(innerException, message, description, args) {}
	}
}

namespace Minonex.WVH
{
	[Serializable]
		public class NoInfoException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_202");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_484");

		/// <summary>
		/// objecttype becomes the only element of the params array that reaches the base.
		/// </summary>
		public NoInfoException(string objecttype) :
			base(message, description, objecttype) {}
		/// <summary>
		/// Same one-element argument list as the other constructor, with the inner exception kept
		/// as the chained cause.
		/// </summary>
		public NoInfoException(string objecttype, Exception innerException) :
			base(innerException, message, description, objecttype) {}
	}

	/// <summary>
	/// Same shape as NoInfoException, with one object type string as context but a different pair
	/// of message IDs, so catch blocks can tell the two apart by type.
	/// </summary>
	[Serializable]
	public class NotInitializedException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_648");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_676");

		public NotInitializedException(string objecttype) :
			base(message, description, objecttype) {}
		public NotInitializedException(string objecttype, Exception innerException) :
			base(innerException, message, description, objecttype) {}
	}

    /// <summary>
    /// Inside the constructors, the parameter named message hides the static field of the same
    /// name, so the base call reaches the field through the class name, and the caller's text
    /// travels as the single context argument.
    /// </summary>
    [Serializable]
    public class RMInvalidOperationException : RMException
    {
        /// <summary>
        /// Internal message ID.
        /// </summary>
        public static readonly string message = SDPException.@_("MSGID_572");
        /// <summary>
        /// Internal message ID.
        /// </summary>
        public static readonly string description = SDPException.@_("MSGID_251");

        /// <summary>
        /// Writing a bare message here would bind to the parameter, so the caller's string would be
        /// sent both as the message and as the argument, and the looked-up text would be lost.
        /// </summary>
        public RMInvalidOperationException(string message) :
            base(RMInvalidOperationException.message, description, message) { }
        /// <summary>
        /// description is not hidden by any parameter, so it resolves to the static field without
        /// qualification.
        /// </summary>
        public RMInvalidOperationException(string message, Exception innerException) :
            base(innerException, RMInvalidOperationException.message, description, message) { }
    }

	/// <summary>
	/// Message and description are looked up with the same ID, so the two fields come from two
	/// lookups of one key.
	/// </summary>
	[Serializable]
	public class CapacityNoQuotaException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_413");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_413");
		
		/// <summary>
		/// Called with no context values, the params parameter reaches the base as an empty array,
		/// not null.
		/// </summary>
		public CapacityNoQuotaException() :
			base(message, description) {}
		/// <summary>
		/// Only the inner exception is added; the argument list is still empty.
		/// </summary>
		public CapacityNoQuotaException(Exception innerException) :
			base(innerException, message, description) {}
	}
}

namespace Minonex.WVH
{
	/// <summary>
	/// The quota type name is wrapped in an explicit object[], which already matches the params
	/// type, so C# passes that array itself and produces the same one-element list as the implicit
	/// form used elsewhere.
	/// </summary>
	[Serializable]
		public class QuotaEquivNotFoundException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_996");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_330");

		/// <summary>
		/// A null type name still yields a one-element array that holds null, not a null array.
		/// </summary>
		public QuotaEquivNotFoundException(string QuotaTypeName) :
			base(message, description, new object[] {QuotaTypeName}) {}
		public QuotaEquivNotFoundException(string QuotaTypeName, Exception innerException) :
			base(innerException, message, description, new object[] {QuotaTypeName}) {}
	}

	/// <summary>
	/// Two context strings, name and then reason, go to the base in that order, so swapping the
	/// constructor arguments swaps their positions in the argument list.
	/// </summary>
	[Serializable]
		public class QuotaSoldExceededException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_203");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_1148");

		public QuotaSoldExceededException(string name, string reason) :
			base(message, description, name, reason) {}
		public QuotaSoldExceededException(string name, string reason, Exception innerException) :
			base(innerException, message, description, name, reason) {}
	}

	/// <summary>
	/// Uses the same name-then-reason pair as QuotaSoldExceededException under its own message IDs;
	/// the type name is used as spelled, so catch clauses must match it exactly.
	/// </summary>
	[Serializable]
		public class QuotaCannotBeNagativeException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_843");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_974");

		public QuotaCannotBeNagativeException(string name, string reason) :
			base(message, description, name, reason) {}
		public QuotaCannotBeNagativeException(string name, string reason, Exception innerException) :
			base(innerException, message, description, name, reason) {}
	}

	/// <summary>
	/// Takes one name as its only context value; the overload with an inner exception keeps that
	/// same single-element list.
	/// </summary>
	[Serializable]
		public class QuotaNotAdequateException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_377");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_602");

		public QuotaNotAdequateException(string name) :
			base(message, description, name) {}
		public QuotaNotAdequateException(string name, Exception innerException) :
			base(innerException, message, description, name) {}
	}

}

namespace Minonex.WVH
{
	/// <summary>
	/// The pool name is the only context value; it is passed as given, and a null name becomes a
	/// one-element list that holds null.
	/// </summary>
	[Serializable]
		public class NoCapacityWithCorrectServiceFoundException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_1048");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_148");

		public NoCapacityWithCorrectServiceFoundException(string poolName) :
			base(message, description, poolName) {}
		public NoCapacityWithCorrectServiceFoundException(string poolName, Exception innerException) :
			base(innerException, message, description, poolName) {}
	}
}

namespace Minonex.WVH
{
	/// <summary>
	/// Takes one pool name, like NoCapacityWithCorrectServiceFoundException, but as a separate type
	/// with its own IDs, so callers can catch the two cases separately.
	/// </summary>
	[Serializable]
		public class NotEnoughCapacityException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_509");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_830");

		public NotEnoughCapacityException(string poolName) :
			base(message, description, poolName) {}
		public NotEnoughCapacityException(string poolName, Exception innerException) :
			base(innerException, message, description, poolName) {}
	}

}

namespace Minonex.WVH
{
	/// <summary>
	/// Has the same pool-name-only shape as NotEnoughCapacityException; it is a distinct type, so a
	/// catch for one does not catch the other.
	/// </summary>
	[Serializable]
		public class NotEnoughUnfragmentedCapacityException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_846");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_578");

		public NotEnoughUnfragmentedCapacityException(string poolName) :
			base(message, description, poolName) {}
		public NotEnoughUnfragmentedCapacityException(string poolName, Exception innerException) :
			base(innerException, message, description, poolName) {}
	}
}

namespace Minonex.WVH
{
	/// <summary>
	/// msg is passed as a context argument, not as the message, so this class's message is always
	/// the looked-up static text.
	/// </summary>
	[Serializable]
		public class ImproperFunctionCallException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_659");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_766");
		
		public ImproperFunctionCallException(string msg) :
			base(message, description, msg) {}
		public ImproperFunctionCallException(string msg, Exception innerException) :
			base(innerException, message, description, msg) {}
	}

	/// <summary>
	/// Takes no context values and uses one ID for both message and description, so the base
	/// receives an empty argument list.
	/// </summary>
	[Serializable]
		public class DelegateUnknownException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_1037");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_1037");

		public DelegateUnknownException() :
			base(message, description) {}
		public DelegateUnknownException(Exception innerException) :
			base(innerException, message, description) {}
	}

	/// <summary>
	/// Same parameterless, single-ID pattern as DelegateUnknownException; only the ID differs.
	/// </summary>
	[Serializable]
		public class AllocationsUnknownException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_489");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_489");

		public AllocationsUnknownException() :
			base(message, description) {}
		public AllocationsUnknownException(Exception innerException) :
			base(innerException, message, description) {}
	}

	/// <summary>
	/// Also parameterless with one shared ID; the inner-exception overload adds nothing else.
	/// </summary>
	[Serializable]
		public class NoDelegatePresentException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_598");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_598");

		public NoDelegatePresentException() :
			base(message, description) {}
		public NoDelegatePresentException(Exception innerException) :
			base(innerException, message, description) {}
	}

	/// <summary>
	/// The resource name is the single argument; the inner-exception variant passes the cause ahead
	/// of message and description.
	/// </summary>
	[Serializable]
		public class ResourceNotAvailableException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_1044");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_273");

		public ResourceNotAvailableException(string name) :
			base(message, description, name) {}
		public ResourceNotAvailableException(string name, Exception innerException) :
			base(innerException, message, description, name) {}
	}

	/// <summary>
	/// Takes no context values, so the thrown instance carries only the text looked up from its one
	/// shared ID.
	/// </summary>
	[Serializable]
		public class NotEnoughResourcesException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_376");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_376");

		public NotEnoughResourcesException() :
			base(message, description) {}
		public NotEnoughResourcesException(Exception innerException) :
			base(innerException, message, description) {}
	}

	/// <summary>
	/// A separate type from NotEnoughResourcesException with its own shared ID, and likewise
	/// parameterless.
	/// </summary>
	[Serializable]
		public class NotEnoughResourcesDelegatedException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_606");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_606");

		public NotEnoughResourcesDelegatedException() :
			base(message, description) {}
		public NotEnoughResourcesDelegatedException(Exception innerException) :
			base(innerException, message, description) {}
	}

	/// <summary>
	/// Parameterless, with message and description drawn from the same ID.
	/// </summary>
	[Serializable]
		public class BadLogicException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_214");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_214");

		public BadLogicException() :
			base(message, description) {}
		public BadLogicException(Exception innerException) :
			base(innerException, message, description) {}
	}
}


namespace Minonex.WVH
{
	/// <summary>
	/// quotaid is an int and is boxed into the object[] argument list, while the group id is a
	/// string, so the two IDs reach the base with different runtime types.
	/// </summary>
	[Serializable]
		public class QuotaNotInQuotaGroupException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_375");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_219");

		/// <summary>
		/// The argument order is quota ID then group ID; for example, (12, "g1") becomes { 12, "g1"
		/// }.
		/// </summary>
		public QuotaNotInQuotaGroupException(int quotaid, string quotagroupid) :
			base(message, description, quotaid, quotagroupid) {}
		public QuotaNotInQuotaGroupException(int quotaid, string quotagroupid, Exception innerException) :
			base(innerException, message, description, quotaid, quotagroupid) {}
	}

	/// <summary>
	/// Parameterless, with one ID used for both the message and the description lookup.
	/// </summary>
	[Serializable]
		public class CannotUnallocateCapacityFromParentException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_593");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_593");

		public CannotUnallocateCapacityFromParentException() :
			base(message, description) {}
		public CannotUnallocateCapacityFromParentException(Exception innerException) :
			base(innerException, message, description) {}
	}

	/// <summary>
	/// Takes a single pool name, in the same shape as the other pool-name exceptions but under its
	/// own IDs.
	/// </summary>
	[Serializable]
		public class CapacityNotFoundException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_579");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_880");

		public CapacityNotFoundException(string poolname) :
			base(message, description, poolname) {}
		public CapacityNotFoundException(string poolname, Exception innerException) :
			base(innerException, message, description, poolname) {}
	}

	/// <summary>
	/// Passes three strings in a fixed order: pool, service, reason.
	/// </summary>
	[Serializable]
		public class CapacityQuotasNotUpdatableException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_663");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_1073");

		/// <summary>
		/// Example: ("p", "s", "r") reaches the base as the array { "p", "s", "r" }.
		/// </summary>
		public CapacityQuotasNotUpdatableException(string poolname, string servicename, string reason) :
			base(message, description, poolname, servicename, reason) {}
		public CapacityQuotasNotUpdatableException(string poolname, string servicename, string reason, Exception innerException) :
			base(innerException, message, description, poolname, servicename, reason) {}
	}

	/// <summary>
	/// roleid is boxed as an int and becomes the only context argument.
	/// </summary>
	[Serializable]
		public class NoParentRoleException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_711");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_912");

		public NoParentRoleException(int roleid) :
			base(message, description, roleid) {}
		public NoParentRoleException(int roleid, Exception innerException) :
			base(innerException, message, description, roleid) {}
	}

	/// <summary>
	/// Three strings go to the base in the order object type, name, reason.
	/// </summary>
	[Serializable]
		public class ObjectNotAuthorizedException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_257");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_402");

		public ObjectNotAuthorizedException(string objecttype, string name, string reason) :
			base(message, description, objecttype, name, reason) {}
		public ObjectNotAuthorizedException(string objecttype, string name, string reason, Exception innerException) :
			base(innerException, message, description, objecttype, name, reason) {}
	}

}

namespace Minonex.WVH
{
	/// <summary>
	/// The pool name comes first and the reason second in the argument list.
	/// </summary>
	[Serializable]
		public class CannotClearDefaultFlagException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_365");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_409");

		public CannotClearDefaultFlagException(string pool, string reason) :
			base(message, description, pool, reason) {}
		public CannotClearDefaultFlagException(string pool, string reason, Exception innerException) :
			base(innerException, message, description, pool, reason) {}
	}

	/// <summary>
	/// The argument list mixes types: a resource string, a boxed int ID, then a reason string.
	/// </summary>
	[Serializable]
		public class CannotDelegateResourceException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_655");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_763");

		public CannotDelegateResourceException(string resource, int resourceid, string reason) :
			base(message, description, resource, resourceid, reason) {}
		public CannotDelegateResourceException(string resource, int resourceid, string reason, Exception innerException) :
			base(innerException, message, description, resource, resourceid, reason) {}
	}

	/// <summary>
	/// Five context values go through in order; for example, ("P", 3, "R", 7, "x") becomes { "P",
	/// 3, "R", 7, "x" }, with the two IDs boxed as ints.
	/// </summary>
	[Serializable]
		public class CannotUndelegateResourceException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_503");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_324");

		public CannotUndelegateResourceException(string pool, int poolid, string resource, int resourceid, string reason) :
			base(message, description, pool, poolid, resource, resourceid, reason) {}
		public CannotUndelegateResourceException(string pool, int poolid, string resource, int resourceid, string reason, Exception innerException) :
			base(innerException, message, description, pool, poolid, resource, resourceid, reason) {}
	}

	/// <summary>
	/// Takes only the resource name as context.
	/// </summary>
	[Serializable]
		public class CannotUndelegateRootResourceException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_813");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_381");

		public CannotUndelegateRootResourceException(string resourceName) :
			base(message, description, resourceName) {}
		public CannotUndelegateRootResourceException(string resourceName, Exception innerException) :
			base(innerException, message, description, resourceName) {}
	}

	/// <summary>
	/// Uses the same five-value layout as CannotUndelegateResourceException (pool, pool ID,
	/// resource, resource ID, reason), under different IDs.
	/// </summary>
	[Serializable]
		public class ResourceNotRemovableException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_405");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_760");

		public ResourceNotRemovableException(string pool, int poolid, string resource, int resourceid, string reason) :
			base(message, description, pool, poolid, resource, resourceid, reason) {}
		public ResourceNotRemovableException(string pool, int poolid, string resource, int resourceid, string reason, Exception innerException) :
			base(innerException, message, description, pool, poolid, resource, resourceid, reason) {}
	}

	/// <summary>
	/// Has the resource, ID and reason layout of CannotDelegateResourceException, with the ID boxed
	/// as an int.
	/// </summary>
	[Serializable]
		public class ResourceQuotasNotUpdatableException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_547");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_121");

		public ResourceQuotasNotUpdatableException(string resource, int resourceid, string reason) :
			base(message, description, resource, resourceid, reason) {}
		public ResourceQuotasNotUpdatableException(string resource, int resourceid, string reason, Exception innerException) :
			base(innerException, message, description, resource, resourceid, reason) {}
	}

	/// <summary>
	/// The reason string is the single context argument.
	/// </summary>
	[Serializable]
		public class ResourceNeedsQuotaException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_429");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_640");

		public ResourceNeedsQuotaException(string reason) :
			base(message, description, reason) {}
		public ResourceNeedsQuotaException(string reason, Exception innerException) :
			base(innerException, message, description, reason) {}
	}

	/// <summary>
	/// Pool and then reason, both strings, in that order.
	/// </summary>
	[Serializable]
		public class PoolNotRemovableException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_230");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_1127");

		public PoolNotRemovableException(string pool, string reason) :
			base(message, description, pool, reason) {}
		public PoolNotRemovableException(string pool, string reason, Exception innerException) :
			base(innerException, message, description, pool, reason) {}
	}

	/// <summary>
	/// A name and then a reason, forwarded unchanged.
	/// </summary>
	[Serializable]
		public class PoolNotInstantiatableException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_968");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_275");

		public PoolNotInstantiatableException(string name, string reason) :
			base(message, description, name, reason) {}
		public PoolNotInstantiatableException(string name, string reason, Exception innerException) :
			base(innerException, message, description, name, reason) {}
	}

	/// <summary>
	/// Passes name, a boxed int ID and a reason, in that order.
	/// </summary>
	[Serializable]
		public class QuotaTypeNotInstantiatableException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_129");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_439");

		public QuotaTypeNotInstantiatableException(string name, int id, string reason) :
			base(message, description, name, id, reason) {}
		public QuotaTypeNotInstantiatableException(string name, int id, string reason, Exception innerException) :
			base(innerException, message, description, name, id, reason) {}
	}

	/// <summary>
	/// val is boxed as a double; for example, ("limit", -1.5) yields { "limit", -1.5 }, where the
	/// second element's runtime type is System.Double.
	/// </summary>
	[Serializable]
		public class QuotaValueOutOfRangeException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_1149");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_448");

		public QuotaValueOutOfRangeException(string desc, double val) :
			base(message, description, desc, val) {}
		public QuotaValueOutOfRangeException(string desc, double val, Exception innerException) :
			base(innerException, message, description, desc, val) {}
	}

	/// <summary>
	/// The ID comes first as a boxed int and the reason second.
	/// </summary>
	[Serializable]
		public class QuotaNotUpdatableException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_263");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_610");

		public QuotaNotUpdatableException(int id, string reason) :
			base(message, description, id, reason) {}
		public QuotaNotUpdatableException(int id, string reason, Exception innerException) :
			base(innerException, message, description, id, reason) {}
	}

	/// <summary>
	/// Passes name, role ID and reason; the role ID is boxed as an int.
	/// </summary>
	[Serializable]
		public class RoleNotInstantiatableException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_942");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_1105");

		public RoleNotInstantiatableException(string name, int roleid, string reason) :
			base(message, description, name, roleid, reason) {}
		public RoleNotInstantiatableException(string name, int roleid, string reason, Exception innerException) :
			base(innerException, message, description, name, roleid, reason) {}
	}

	/// <summary>
	/// Shares its message ID with FromHashtableException but uses a different description ID, so
	/// the two differ in description and type.
	/// </summary>
	[Serializable]
		public class ToHashtableException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_1036");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_917");

		public ToHashtableException(string fieldname, string reason) :
			base(message, description, fieldname, reason) {}
		public ToHashtableException(string fieldname, string reason, Exception innerException) :
			base(innerException, message, description, fieldname, reason) {}
	}

	/// <summary>
	/// The counterpart of ToHashtableException, with the same fieldname-then-reason arguments and
	/// the same message ID.
	/// </summary>
	[Serializable]
		public class FromHashtableException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_1036");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_885");

		public FromHashtableException(string fieldname, string reason) :
			base(message, description, fieldname, reason) {}
		public FromHashtableException(string fieldname, string reason, Exception innerException) :
			base(innerException, message, description, fieldname, reason) {}
	}

	/// <summary>
	/// The field name comes first and the reason second, both as strings.
	/// </summary>
	[Serializable]
		public class ValidateParamException : RMException
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_1086");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_986");

		public ValidateParamException(string fieldname, string reason) :
			base(message, description, fieldname, reason) {}
		public ValidateParamException(string fieldname, string reason, Exception innerException) :
			base(innerException, message, description, fieldname, reason) {}
	}

	/// <summary>
	/// Three values in order: a boxed quota ID, the resource string, and a boxed resource ID.
	/// </summary>
	[Serializable]
		public class QuotaNotFoundException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_1082");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_136");

		public QuotaNotFoundException(int quotaid, string resource, int resourceid) :
			base(message, description, quotaid, resource, resourceid) {}
		public QuotaNotFoundException(int quotaid, string resource, int resourceid, Exception innerException) :
			base(innerException, message, description, quotaid, resource, resourceid) {}
	}

	/// <summary>
	/// Parameterless, with one ID used for both text fields.
	/// </summary>
	[Serializable]
		public class TableNameNotAvailableException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_877");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_877");

		public TableNameNotAvailableException() :
			base(message, description) {}
		public TableNameNotAvailableException(Exception innerException) :
			base(innerException, message, description) {}
	}

	/// <summary>
	/// Follows the same parameterless, single-ID pattern as TableNameNotAvailableException.
	/// </summary>
	[Serializable]
		public class ContainedTypeNotAvailableException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_469");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_469");

		public ContainedTypeNotAvailableException() :
			base(message, description) {}
		public ContainedTypeNotAvailableException(Exception innerException) :
			base(innerException, message, description) {}
	}

	/// <summary>
	/// Also parameterless with a shared ID; the inner-exception overload adds only the cause.
	/// </summary>
	[Serializable]
		public class WhereClauseNotAvailableException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_388");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_388");

		public WhereClauseNotAvailableException() :
			base(message, description) {}
		public WhereClauseNotAvailableException(Exception innerException) :
			base(innerException, message, description) {}
	}

	/// <summary>
	/// The reason string is the only context value.
	/// </summary>
	[Serializable]
		public class CannotInsertRowException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_265");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_993");

		public CannotInsertRowException(string reason) :
			base(message, description, reason) {}
		public CannotInsertRowException(string reason, Exception innerException) :
			base(innerException, message, description, reason) {}
	}

	/// <summary>
	/// Takes one reason string as context, like CannotInsertRowException, under separate IDs.
	/// </summary>
	[Serializable]
		public class CannotRemoveRowException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_146");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_1092");

		public CannotRemoveRowException(string reason) :
			base(message, description, reason) {}
		public CannotRemoveRowException(string reason, Exception innerException) :
			base(innerException, message, description, reason) {}
	}

	/// <summary>
	/// Takes a single reason argument; the inner-exception form keeps the same list.
	/// </summary>
	[Serializable]
		public class CannotUpdateException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_398");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_750");

		public CannotUpdateException(string reason) :
			base(message, description, reason) {}
		public CannotUpdateException(string reason, Exception innerException) :
			base(innerException, message, description, reason) {}
	}

	/// <summary>
	/// The parameter is named reason, and it is forwarded as the single context value.
	/// </summary>
	[Serializable]
		public class ColumnNotFoundException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_899");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_726");

		public ColumnNotFoundException(string reason) :
			base(message, description, reason) {}
		public ColumnNotFoundException(string reason, Exception innerException) :
			base(innerException, message, description, reason) {}
	}

	/// <summary>
	/// Parameterless, with message and description drawn from one ID.
	/// </summary>
	[Serializable]
		public class CannotRemoveFromCollectionException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_406");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_406");

		public CannotRemoveFromCollectionException() :
			base(message, description) {}
		public CannotRemoveFromCollectionException(Exception innerException) :
			base(innerException, message, description) {}
	}

	/// <summary>
	/// Takes a single reason string.
	/// </summary>
	[Serializable]
		public class TransferCapacityException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_841");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_703");

		public TransferCapacityException(string reason) :
			base(message, description, reason) {}
		public TransferCapacityException(string reason, Exception innerException) :
			base(innerException, message, description, reason) {}
	}

	/// <summary>
	/// Passes the pool name and then the quota group ID, both as strings.
	/// </summary>
	[Serializable]
		public class QuotaGroupNotRemovableFromPoolException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_105");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_826");

		public QuotaGroupNotRemovableFromPoolException(string poolName, string quotaGroupId) :
			base(message, description, poolName, quotaGroupId) {}
		public QuotaGroupNotRemovableFromPoolException(string poolName, string quotaGroupId, Exception innerException) :
			base(innerException, message, description, poolName, quotaGroupId) {}
	}

	/// <summary>
	/// Takes no context values, so the base gets an empty argument list.
	/// </summary>
	[Serializable]
		public class NoQuotasSpecifiedException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_339");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_1128");

		public NoQuotasSpecifiedException() :
			base(message, description) {}
		public NoQuotasSpecifiedException(Exception innerException) :
			base(innerException, message, description) {}
	}
}

namespace Minonex.WVH
{
	/// <summary>
	/// The server name is the single context value.
	/// </summary>
	[Serializable]
		public class DuplicateResourceException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_581");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = SDPException.@_("MSGID_838");

		public DuplicateResourceException(string serverName) :
			base(message, description, serverName) {}
		public DuplicateResourceException(string serverName, Exception innerException) :
			base(innerException, message, description, serverName) {}
	}

	[Serializable]
		public class CannotDeleteDefaultAdminException : RMException 
	{
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string message = SDPException.@_("MSGID_354");
		/// <summary>
		/// Internal message ID.
		/// </summary>
		public static readonly string description = @"";

		/// <summary>
		/// Parameterless, so the base receives the looked-up message, the literal description and
		/// an empty argument list.
		/// </summary>
		public CannotDeleteDefaultAdminException() :
			base(message, description) {}
		public CannotDeleteDefaultAdminException(Exception innerException) :
			base(innerException, message, description) {}
	}

}
