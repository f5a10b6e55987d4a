/*
 * Shared mail definitions: a static name validator, small serializable records for forwards,
 * aliases, lists, members and spam filters, and two plugin configuration interfaces. Each setting
 * in those interfaces gets its default through attributes. The instance-level interface is tied by
 * attributes to an instance quota and a quota group, both named by GUID constants declared here.
 */
using System;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;
namespace Minonex.Services.mail
{
	public class QuotaGroupID
	{
		public const string WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE";
	}

	public class MailGeneraicValidator
	{
		public static bool UserAliasNameValidate( string data, out string ErrorMessage )
		{
			string resultexpression =   "[a-zA-Z0-9-_.]+";

			// Checked before the pattern so that a leading hyphen gets its own message; data must
			// not be null, or StartsWith throws.
			if ( data.StartsWith( "-" ) )
			{
				ErrorMessage = "Invalid character '-' at the begining";
				return false;
			}

			// Match finds only the first run of allowed characters, so comparing it with the whole
			// input acts like an anchored pattern: "ab!c" yields "ab" and fails, and an empty
			// input gives an empty match and passes.
			System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match( data, resultexpression );
			string result = m.ToString();

			if ( result != data )
			{
				ErrorMessage = "Input contains invalid characters";
				return false;
			}

			ErrorMessage = "";
			return true;
		}
	}

	/// <summary>
	/// Only AutoResponder lacks a constructor, so its fields keep their default values until they
	/// are assigned.
	/// </summary>
	[Serializable]
	public class ForwardAddress
	{
		public string EmailAddress;
		public ForwardAddress( string address )
		{
			EmailAddress = address;
		}
	}

	[Serializable]
	public class AutoResponder
	{
		public bool bAutoResponder;
		public string AutoResponderSubject;
		public string AutoResponderMessage;
	}

	[Serializable]
	public class UserAlias
	{
		public string UserAliasName;
		public UserAlias( string alias )
		{
			UserAliasName = alias;
		}
	}

	[Serializable]
	public class DomainAlias
	{
		public string DomainAliasName;
		public DomainAlias( string alias )
		{
			DomainAliasName = alias;
		}
	}

	[Serializable]
	public class DistributionList
	{
		public string DistributionListName;
		public DistributionList( string distributionlistname )
		{
			DistributionListName = distributionlistname;
		}
	}

	[Serializable]
	public class DistributionListMember
	{
		public string DistributionListMemberAddress;
		public DistributionListMember( string distributionlistmemberaddress )
		{
			DistributionListMemberAddress = distributionlistmemberaddress;
		}
	}

	[Serializable]
	public class MailingList
	{
		public string MailingListName;
		public MailingList( string mailinglistname )
		{
			MailingListName = mailinglistname;
		}
	}

	[Serializable]
	public class MailingListMember
	{
		public string MailingListMemberName;
		public string MailingListMemberEmail;
		public MailingListMember( string mailinglistmembername, string mailinglistmemberemail )
		{
			MailingListMemberName = mailinglistmembername;
			MailingListMemberEmail = mailinglistmemberemail;
		}
	}

	[Serializable]
	public class SpamFilter
	{
		public string SpamFilterAddress;
		public SpamFilter( string spamfilteraddress )
		{
			SpamFilterAddress = spamfilteraddress;
		}
	}

	public struct GUIDs
	{
		public const string NumInstances = "F1A598E5-D41E-412d-9860-A84BDFA4CA5E";
	};

	/// <summary>
	/// Both attributes take their identifiers from the GUID string constants above.
	/// </summary>
	[InstanceQuota( GUIDs.NumInstances )]
	[QuotaGroup( QuotaGroupID.WebHosting )]
	public interface mailVSCConfig : IPluginConfig
	{
		/// <summary>
		/// Only this counter is SystemGenerated; the switches below are ParentModifiable instead.
		/// </summary>
		[Default( 0 )]
		[SystemGenerated]
		long CurrentUsersCount
		{
			get;
			set;
		}
		[Default( false )]
		[ParentModifiable]
		bool EnableDistributionLists
		{
			get;
			set;
		}
		[Default( false )]
		[ParentModifiable]
		bool EnableDomainAliases
		{
			get;
			set;
		}
		[Default( false )]
		[ParentModifiable]
		bool EnableSpamFilters
		{
			get;
			set;
		}
		[Default( false )]
		[ParentModifiable]
		bool EnableMailingLists
		{
			get;
			set;
		}


		[Default( false )]
		[ParentModifiable]
		bool EnableWebAccess
		{
			get;
			set;
		}
		/// <summary>
		/// Forwards, user aliases and autoresponders default to on; every other switch here
		/// defaults to off.
		/// </summary>
		[Default( true )]
		[ParentModifiable]
		bool EnableForwards
		{
			get;
			set;
		}
		[Default( true )]
		[ParentModifiable]
		bool EnableUserAliases
		{
			get;
			set;
		}
		[Default( true )]
		[ParentModifiable]
		bool EnableAutoresponders
		{
			get;
			set;
		}
		[Default( false )]
		[ParentModifiable]
		bool IsMailProvisioned
		{
			get;
			set;
		}
	}

	/// <summary>
	/// The per-user switches all default to off and are OUModifiable.
	/// </summary>
	public interface mailVSCUConfig : IPluginConfig
	{
		[Default( false )]
		[OUModifiable]
		bool UserEnableForwards
		{
			get;
			set;
		}
		[Default( false )]
		[OUModifiable]
		bool UserEnableAutoresponders
		{
			get;
			set;
		}
		[Default( false )]
		[OUModifiable]
		bool UserEnableWebAccess
		{
			get;
			set;
		}
	}
}
