/*
 * Identifies a tool by four strings and gives it value semantics: equality compares every field,
 * and the hash comes from the colon-joined text form, so equal keys always hash alike.
 */
using System;

namespace Minonex.Services.PowerTools
{
	[Serializable]
	public struct PowerToolKey
	{
		public string ShortName, Version, DAPIVersion, DAPIRelease;
    
    
		/// <summary>
		/// A PowerToolKey is represented as: <code>shortname:version:dapiversion:dapirelease</code>.
		/// </summary>
		/// <returns>The PowerToolKey as a string.</returns>
		public override string ToString()
		{
			// For ShortName "blog", Version "1.0", DAPIVersion "2" and DAPIRelease "3" this yields
			// "blog:1.0:2:3"; a null field becomes an empty segment.
			return string.Format("{0}:{1}:{2}:{3}", ShortName, Version, DAPIVersion, DAPIRelease);
		}
		
		public static bool operator ==(PowerToolKey left, PowerToolKey right)
		{
			return ((left.ShortName == right.ShortName) &&
				(left.Version == right.Version) &&
				(left.DAPIVersion == right.DAPIVersion) &&
				(left.DAPIRelease == right.DAPIRelease));
		}

		public static bool operator !=(PowerToolKey left, PowerToolKey right)
		{
			return !(left == right);
		}

		public override bool Equals(System.Object obj)
		{
			// If parameter is null return false.
			if (obj == null || GetType() != obj.GetType())
				return false;

			// The type check above ensures obj is a boxed PowerToolKey, so this unboxing cast
			// cannot fail.
			PowerToolKey other = (PowerToolKey)obj;
			return (this == other);
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

	}
}
