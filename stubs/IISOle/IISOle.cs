// Stand-in for the IIS ADSI extension interop assembly (namespace IISOle: what tlbimp makes from
// %windir%\system32\inetsrv\adsiis.dll), which no registry serves. Only what the tree calls: the
// MIME map entry of the metabase's MimeMap property (IISMimeType, its class MimeMapClass with
// Extension and MimeType), as w3svcBackendServer's AddMimeMap, RemoveMimeMap and IsMimeExist use it.
// Here an entry is a plain object holding its extension and type; the System.DirectoryServices
// stand-in (stubs/DirectoryServices) keeps such entries in the metabase's MimeMap property. On
// Windows build against tlbimp's assembly instead.
namespace IISOle
{
	/// <summary>A MIME map entry of the metabase (IISMimeType): a file extension and its MIME type.</summary>
	public interface IISMimeType
	{
		string MimeType { get; set; }

		string Extension { get; set; }
	}

	/// <summary>The MIME map entry's coclass interface.</summary>
	public interface MimeMap : IISMimeType
	{
	}

	/// <summary>A MIME map entry: the extension and its type.</summary>
	public class MimeMapClass : MimeMap
	{
		private string m_MimeType;
		private string m_Extension;

		public virtual string MimeType
		{
			get { return m_MimeType; }
			set { m_MimeType = value; }
		}

		public virtual string Extension
		{
			get { return m_Extension; }
			set { m_Extension = value; }
		}
	}
}
