using System;
using System.Diagnostics;

namespace GemBox.Pdf.Security {

	/// <summary>
	/// Specifies the padding mode used for signing the data with the RSA algorithm.
	/// </summary>
	public sealed class PdfRSASignaturePadding : IEquatable<PdfRSASignaturePadding> {

		#region [Fields]

		/// <summary>
		/// Only these two instances exist because the constructor is private, yet equality still
		/// compares modes rather than references.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfRSASignaturePadding pkcs1 = new PdfRSASignaturePadding(PaddingMode.Pkcs1);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfRSASignaturePadding pss = new PdfRSASignaturePadding(PaddingMode.Pss);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PaddingMode mode;

		#endregion

		#region [Constructors]

		private PdfRSASignaturePadding(PaddingMode mode)
			=> this.mode = mode;

		#endregion

		#region [Properties]

		/// <summary>
		/// Represents an object that specifies the PKCS #1 v1.5 padding mode for the RSA algorithm.
		/// </summary>
		public static PdfRSASignaturePadding Pkcs1
			=> pkcs1;

		/// <summary>
		/// Represents an object that specifies the PKCS #1 Probabilistic Signature Scheme (PSS) padding mode for the RSA algorithm.
		/// </summary>
		public static PdfRSASignaturePadding Pss
			=> pss;

		#endregion

		#region [Methods]

		/// <exclude/>
		public bool Equals(PdfRSASignaturePadding other)
			=> other != null && this.mode == other.mode;

		/// <exclude/>
		public override bool Equals(object obj)
			=> obj is PdfRSASignaturePadding value && Equals(value);

		/// <exclude/>
		public override int GetHashCode()
			=> this.mode.GetHashCode();

		#endregion

		#region [Object Model]

		/// <exclude/>
		public override string ToString() {
			// Names match the public properties so the text round-trips to the API members.
			switch (this.mode) {

				case PaddingMode.Pkcs1: return nameof(PdfRSASignaturePadding.Pkcs1);
				case PaddingMode.Pss: return nameof(PdfRSASignaturePadding.Pss);
				default: return base.ToString();
			}
		}

		/// <exclude/>
		public static bool operator ==(PdfRSASignaturePadding left, PdfRSASignaturePadding right)
			=> (object)left != null ? left.Equals(right) : (object)right == null;

		/// <exclude/>
		public static bool operator !=(PdfRSASignaturePadding left, PdfRSASignaturePadding right)
			=> !(left == right);

		#endregion
	}
}
