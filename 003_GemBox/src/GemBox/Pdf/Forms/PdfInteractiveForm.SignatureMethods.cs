/*
 * Keeps the form's signature flags in step with its signature fields, and holds the single field
 * and signer of a signing in progress, which InvalidateSignatureFlags leaves out when it decides
 * on AppendOnly.
 */
using System;

namespace GemBox.Pdf.Forms
{
	internal partial class PdfInteractiveForm
	{
		#region Methods

		/// <summary>
		/// Updates <see cref="PdfInteractiveForm.SignatureFlags"/> based on the current state of the form.
		/// </summary>
		internal void InvalidateSignatureFlags()
		{
			var flags = PdfSignatureFlags.None;

			foreach (var field in Fields)
			{
				if (field.FieldType != PdfFieldType.Signature)
					continue;

				flags = PdfSignatureFlags.SignaturesExist;

				// A pending field's value doesn't count yet; one other signature field with a
				// value is enough for AppendOnly, so the loop stops there.
				if (field.Value is not null && field != PendingSignatureField)
				{
					flags |= PdfSignatureFlags.AppendOnly;
					break;
				}
			}

			if (flags != SignatureFlags)
				SignatureFlags = flags;
		}

		internal void SetPendingSignature(PdfSignatureField? signatureField, IPdfSigner? signer)
		{
			if (signatureField is not null)
			{
				if (PendingSignatureField is not null)
					throw new InvalidOperationException(Messages.SigningAlreadyInProgress(PendingSignatureField.Name!));

				PendingSignatureField = signatureField;
				PendingSigner = signer;
			}
			else
			{
				PendingSignatureField = null;
				PendingSigner = null;
			}
		}

		#endregion
	}
}
