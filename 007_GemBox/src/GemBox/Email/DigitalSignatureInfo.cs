/*
 * Parses a stored PKCS7 signature on demand and reports its signer certificate, digest algorithm
 * and signing time. GetParsedRecord parses the bytes once and caches the record for all later
 * reads. Both SignerCertificateInfo and HashAlgorithm require Extras to hold exactly one entry, or
 * Single throws. SigningTime reads the first entry. SignedBy builds on SignerCertificateInfo.
 */
using System;
using System.Linq;
using System.Text;

namespace GemBox.Email
{
	///<summary>Provides information about PKCS7(CMS) digital signature.</summary>
	public class DigitalSignatureInfo
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly byte[]			rawData;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		CertificateInfo	signerCertificateInfo;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		ParsedRecord				parsedRecord;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		DateTime?			signingTime;


		internal	DigitalSignatureInfo(byte[]	data)
		{
			this.rawData	=	data;
		}


		private	ParsedRecord	GetParsedRecord()
		{
			if (parsedRecord	==	null)
			{
				parsedRecord	=	HashAlgorithmSet.Default.ParseSignature(rawData,	true,	false);
			}

			return	parsedRecord;
		}


		///<summary>Information about signer's certificate.</summary>
		public	CertificateInfo					SignerCertificateInfo
		{
			get
			{
				if (signerCertificateInfo	==	null)
				{
					// The certificate object is cached after the first successful read.
					signerCertificateInfo	=	new	CertificateInfo(HashAlgorithmSet.Default.ReadCertificate(GetParsedRecord().Extras().Single().GetCertificateData()));
				}

				return	signerCertificateInfo;
			}
		}


		///<summary>Algorithm that was used to produce signature.</summary>
		public	GemBox.Email.Security.EmailHashAlgorithm	HashAlgorithm
		{
			get
			{
				return	(GemBox.Email.Security.EmailHashAlgorithm)HashAlgorithmSet.GetHashAlgorithm(GetParsedRecord().Extras().Single().GetDigestAlgorithm().Value);
			}
		}


		///<summary>Signer's e-mail or common name from certificate.</summary>
		public	string	SignedBy
		{
			get
			{
				// The e-mail part is preferred, with the common name as the fallback; the result
				// is null when both are absent.
				return	SignerCertificateInfo.Subject.Email	??	SignerCertificateInfo.Subject.CommonName;
			}
		}


		///<summary>Time when document was being signed. May be null when is not available.</summary>
		public	DateTime?	SigningTime
		{
			get
			{
				if (signingTime == null)
				{
					byte[] value = GetParsedRecord().Extras()[0].GetAttributeValue(StringPool.GetString(- 1530273412), true);
					// A null attribute leaves SigningTime null.
					if (value != null)
					{
						string text = Encoding.ASCII.GetString(value);

						// The first two characters are skipped before parsing.
						string dateText = text.Substring(2);

						const char utcMarker = 'Z';
						bool isUniversal = CharUtilities.EndsWith(dateText, utcMarker);
						// A 13-character value ending in 'Z', or a 17-character value without it,
						// uses the first format; any other length uses the second.
						string format = (isUniversal && dateText.Length == 13) || (isUniversal == false && dateText.Length == 17) ? StringPool.GetString(- 1530310530) : StringPool.GetString(- 1530310573);
						if (isUniversal == false)
							dateText = dateText.Insert(dateText.Length - 2,	StringPool.GetString(- 1530269235));

						DateTime parsed;
						// On a failed parse nothing is cached, so the next read retries.
						if (DateTime.TryParseExact(dateText, format, System.Globalization.CultureInfo.InvariantCulture, (isUniversal ? System.Globalization.DateTimeStyles.AssumeUniversal : System.Globalization.DateTimeStyles.None), out parsed))
						{
							signingTime = parsed.ToUniversalTime();
						}
					}
				}

				return	signingTime;
			}
		}


		///<summary>Returns raw PKCS7(CMS) signature data.</summary>
		public	byte[]		GetRawData()
		{
			// Returning a clone keeps caller changes away from the bytes that parsing uses.
			return	(byte[])rawData.Clone();
		}
	}
}
