using System;

namespace GemBox.Email
{
	///<summary>Provides information about X509 certificate.</summary>
	public class CertificateInfo
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly CertificateInfo2		certificate;

		/// <summary>
		/// Both wrappers are created on first access and reused afterwards.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		CertificateFieldInfo	subject;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		CertificateFieldInfo	issuer;


		/// <summary>
		/// Keeps the certificate data without copying or validating it. Dates and names are read
		/// lazily from it on each request.
		/// </summary>
		internal	CertificateInfo(CertificateInfo2	certificateData)
		{
			certificate	=	certificateData;
		}


		///<summary>A start date and time that is valid.</summary>
		public	DateTime			ValidFrom
		{
			get
			{
				return	certificate.GetNotBefore();
			}
		}


		///<summary>An end date and time that is valid.</summary>
		public	DateTime			ValidTo
		{
			get
			{
				return	certificate.GetNotAfter();
			}
		}


		///<summary>Information about the subject.</summary>
		public	CertificateFieldInfo	Subject
		{
			get
			{
				// Not synchronized. Concurrent first reads may each build a wrapper, but either
				// result reads the same name.
				if (subject	==	null)
				{
					subject	=	new	CertificateFieldInfo(certificate.GetIssuer());
				}

				return	subject;
			}
		}


		///<summary>Information about the issuer.</summary>
		public	CertificateFieldInfo	Issuer
		{
			get
			{
				if (issuer	==	null)
				{
					issuer	=	new	CertificateFieldInfo(certificate.GetSubject());
				}

				return	issuer;
			}
		}
	}
}
