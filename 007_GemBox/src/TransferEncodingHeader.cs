/*
 * Header editor that stores a transfer encoding type for a MIME header. SetEncoding validates the
 * value and, when a header is attached, re-serializes the body through MimeHeaderSerializer.
 * SetEncodingUnchecked stores the value without either step.
 */
using System;
using System.Text;
using GemBox.Email.Mime;

internal sealed class TransferEncodingHeader : HeaderEditor
{
	private TransferEncodingType _transferEncoding;

	/// <summary>
	/// The encoding keeps the enum's default value until it is set.
	/// </summary>
	public TransferEncodingHeader(Header owner) : base(false, owner) { }

	/// <summary>
	/// This constructor stores the value without the Default check and without an owning header.
	/// </summary>
	public TransferEncodingHeader(TransferEncodingType transferEncoding) : base(false, null)
	{
		this._transferEncoding = transferEncoding;
	}

	public TransferEncodingType GetEncoding() => this._transferEncoding;

	public void SetEncoding(TransferEncodingType transferEncoding)
	{
		// Disallow setting TransferEncodingType.Default explicitly because it is unclear what should be done in that case.
		if (transferEncoding == TransferEncodingType.Default)
		{
			throw new ArgumentException(StringPool.GetString(-1530331569), nameof(transferEncoding));
		}

		this._transferEncoding = transferEncoding;

		if (this.GetHeader() != null)
		{
			// Cause re-encoding of header values.
			this.SetBody(MimeHeaderSerializer.FormatHeaderValue(this, this.GetHeader().Id));
		}
	}

	/// <summary>
	/// Skips both the Default check and the re-encoding, so the header body is left as it was.
	/// </summary>
	public void SetEncodingUnchecked(TransferEncodingType transferEncoding) => this._transferEncoding = transferEncoding;
}
