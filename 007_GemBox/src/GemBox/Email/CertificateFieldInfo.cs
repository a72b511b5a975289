/*
 * Wraps a DistinguishedName and exposes its parts as read-only strings. Each property looks up one
 * or more keys from StringPool through GetNamePart on every read, and nothing is cached. FullName
 * and ToString return the whole name from GetName.
 */
namespace GemBox.Email
{
	public class CertificateFieldInfo
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly DistinguishedName	name;


		/// <summary>
		/// The name is stored as given without a null check, so a null name only fails when a
		/// property is read.
		/// </summary>
		internal	CertificateFieldInfo(DistinguishedName	distinguishedName)
		{
			this.name		=	distinguishedName;
		}


		public	string	FullName
		{
			get
			{
				return	name.GetName();
			}
		}


		public	string	CommonName
		{
			get
			{
				return	name.GetNamePart(StringPool.GetString(- 1530312319));
			}
		}


		public	string	OrganizationalUnit
		{
			get
			{
				return	name.GetNamePart(StringPool.GetString(- 1530309480));
			}
		}


		public	string	Organization
		{
			get
			{
				return	name.GetNamePart(StringPool.GetString(- 1530309487));
			}
		}


		public	string	Locality
		{
			get
			{
				return	name.GetNamePart(StringPool.GetString(- 1530309463));
			}
		}


		public	string	StateOrProvince
		{
			get
			{
				// The three keys are tried in order and the first non-null part wins; if all three
				// are absent the result is null.
				return	name.GetNamePart(StringPool.GetString(- 1530308817))	??	name.GetNamePart(StringPool.GetString(- 1530309471))	??	name.GetNamePart(StringPool.GetString(- 1530309446));
			}
		}


		public	string	Country
		{
			get
			{
				return	name.GetNamePart(StringPool.GetString(- 1530309453));
			}
		}


		public	string	PostalCode
		{
			get
			{
				return	name.GetNamePart(StringPool.GetString(- 1530309429));
			}
		}


		public	string	Street
		{
			get
			{
				return	name.GetNamePart(StringPool.GetString(- 1530309412));
			}
		}


		public	string	Email
		{
			get
			{
				// This falls back to the second key only when the first gives null.
				return	name.GetNamePart(StringPool.GetString(- 1530309423))	??	name.GetNamePart(StringPool.GetString(- 1530309399));
			}
		}


		public	string	Title
		{
			get
			{
				return	name.GetNamePart(StringPool.GetString(- 1530308857));
			}
		}
		

		/// <summary>
		/// Callers printing the object get the same text as FullName.
		/// </summary>
		public			override	string	ToString()
		{
			return	FullName;
		}
	}
}
