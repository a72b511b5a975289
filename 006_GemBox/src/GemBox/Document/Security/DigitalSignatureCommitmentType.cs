namespace GemBox.Document.Security
{
	/// <summary>
	/// Specifies the commitment type used in a digital signature.
	/// </summary>
	public enum DigitalSignatureCommitmentType
	{
		/// <summary>
		/// No commitment type is specified.
		/// </summary>
		None,

		/// <summary>
		/// Author created the document.
		/// </summary>
		Created,

		/// <summary>
		/// Author approved the document.
		/// </summary>
		Approved,

		/// <summary>
		/// Author created and approved the document.
		/// </summary>
		CreatedAndApproved
	}
}
