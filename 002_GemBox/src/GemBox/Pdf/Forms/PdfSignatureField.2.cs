using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents the signature field.
	/// </summary>
	/// <remarks>
	/// <para>Signature fields are used to enable digital signatures and to facilitate their authoring. They complement and are independent of the low-level digital signatures.</para>
	/// </remarks>
	/// <seealso cref="T:GemBox.Pdf.Forms.PdfInteractiveForm" />
	/// <seealso cref="T:GemBox.Pdf.Forms.PdfField" />
	/// <seealso cref="P:GemBox.Pdf.Forms.PdfField.Raw" />
	/// <example>
	/// <example_file_dependency path="MultipleSignaturesSigner/MultipleSignaturesSigner.cs" />
	/// </example>
	public sealed class PdfSignatureField : PdfField
	{
		/// <summary>
		/// The Lock entry must be an indirect dictionary and is recognised from PDF 1.5 on;
		/// SetLockedFields writes it through this enforcer so that those rules apply.
		/// </summary>
		private static readonly EntryEnforcer LockEnforcer = new EntryEnforcer("Lock", PdfMemberType.Dictionary, 454, PdfVersion.PDF_1_5, Presence.Indirect, null);

		private PdfSignatureAppearance appearance;

		static PdfSignatureField()
		{
			// Registers a factory so that a field dictionary read from a file is wrapped as a
			// PdfSignatureField rather than as a generic field.
			PdfBasicCollection.RegisterMapping(DictionaryMapping.Create<PdfSignatureField>(dictionary => new PdfSignatureField(dictionary)));
		}

		internal PdfSignatureField(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		internal static PdfSignatureField Create(PdfRectangle bounds)
		{
			var field = new PdfSignatureField(PdfDictionary.Create());
			field.InitDictionary(bounds);

			return field;
		}

		private protected override void InitDictionary(PdfRectangle bounds)
		{
			base.InitDictionary(bounds);
			// The base initialisation runs first, and the field type name then marks the
			// dictionary as a signature field.
			SetFieldTypeName(FieldTypeName.Signature);
		}

		/// <summary>
		/// Gets the type of the field.
		/// </summary>
		/// <value>
		/// Returns <see cref="P:GemBox.Pdf.Forms.PdfFieldType.Signature" /> field type.
		/// </value>
		public override PdfFieldType FieldType
		{
			get { return PdfFieldType.Signature; }
		}

		/// <summary>
		/// Gets the signature appearance with its values.
		/// </summary>
		/// <value>
		/// The signature appearance with its values.
		/// </value>
		public PdfSignatureAppearance Appearance
		{
			get
			{
				// Created on first use and cached, so every caller shares one appearance instance
				// bound to this field.
				return this.appearance ?? (this.appearance = new PdfSignatureAppearance(this));
			}
		}

		/// <inheritdoc />
		private protected override PdfAppearance GetAppearance()
		{
			return Appearance;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private protected override object ValueCore
		{
			get { return Value; }
			set { Value = (PdfSignature)value; }
		}

		/// <summary>
		/// Gets or sets the value associated with the field.
		/// </summary>
		/// <value>
		/// The <see cref="T:GemBox.Pdf.Forms.PdfSignature" /> object associated with the field where <c>null</c> indicates the field is not signed.
		/// </value>
		/// <exception cref="T:System.InvalidOperationException">When value is not <c>null</c>.</exception>
		/// <remarks>
		/// <para>Setting this property to <c>null</c> removes the signature from the field.</para>
		/// <note>To sign the field use the <see cref="Sign(GemBox.Pdf.Security.PdfSigner)" /> method.</note>
		/// </remarks>
		public new PdfSignature Value
		{
			// Any stored value that is not a PdfSignature reads as null, which means unsigned.
			get { return base.ValueCore as PdfSignature; }
			set
			{
				// Only null is accepted, so a signature can be removed here but never assigned;
				// signing goes through SignCore, which builds the signature first.
				if (value != null)
					throw new InvalidOperationException("Signature field value can only be set to null. Use the Sign method to sign the field.");

				SetValue(value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the field flag is set to <c>Required</c> which specifies that the field must be filled in or checked in order to successfully submit the form.
		/// </summary>
		/// <value>
		/// <c>true</c> when this PDF signature field is required; otherwise, <c>false</c>.
		/// </value>
		public bool Required
		{
			get { return FlagsHelper.HasFlag(GetFlags(), PdfFieldFlags.Required); }
			set { SetFlags(FlagsHelper.SetFlag(GetFlags(), PdfFieldFlags.Required, value)); }
		}

		private void SetValue(PdfSignature value)
		{
			// Stores the signature's native object, or clears the entry on null. The appearance is
			// then reset so that it follows the new value.
			base.ValueCore = value != null ? value.GetNativeObject().ToBasicObject() : null;
			this.Appearance.Reset();

			// Only removal triggers form-level cleanup; a new signature leaves the rest of the
			// form as it is.
			if (value == null)
				this.ParentForm?.RemoveSignature();
		}

		/// <summary>
		/// Sets the allowed changes to the signature fields.
		/// </summary>
		/// <value>
		/// The <see cref="T:GemBox.Pdf.Forms.PdfSignatureLockedFieldCollection" /> object indicating the allowed changes.
		/// </value>
		/// <exception cref="T:System.InvalidOperationException">If this property is being set to a value other than <c>null</c>.</exception>
		/// <remarks>
		/// <note>To set this property use the <see cref="SetLockedFields()" /> method.</note>
		/// </remarks>
		public PdfSignatureLockedFieldCollection LockedFields
		{
			set
			{
				// Only null is accepted, and it deletes the Lock entry. A non-null collection
				// would have to be built by SetLockedFields so its dictionary is created and
				// registered through the enforcer.
				if (value != null)
					throw new InvalidOperationException("Locked fields can only be set through the method to guarantee correct document structure.");

				NativeObject.Remove(LockEnforcer.Name);
			}
		}

		/// <summary>
		/// Sets new, empty collection for field locking.
		/// </summary>
		public PdfSignatureLockedFieldCollection SetLockedFields()
		{
			// A fresh collection starts in the All mode and replaces any existing Lock entry.
			var collection = PdfSignatureLockedFieldCollection.Create();
			NativeObject.SetItem(LockEnforcer, collection.GetNativeObject().ToBasicObject());

			return collection;
		}

		private PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, IEnumerable<string> fieldNames, int? fieldNamesCount, string paramName)
		{
			// Empty input is rejected with the same exception as null. Any() enumerates the
			// sequence once here, and Create enumerates it again, so a single-pass sequence can
			// end up empty in the array.
			if (fieldNames == null || !fieldNames.Any()) throw new ArgumentNullException(paramName);
			// The count is known only for the array overloads; for other sequences it is null and
			// the array starts small and grows.
			var collection = PdfSignatureLockedFieldCollection.Create(excluded, fieldNames, fieldNamesCount);
			NativeObject.SetItem(LockEnforcer, collection.GetNativeObject().ToBasicObject());

			return collection;
		}

		/// <summary>
		/// Sets new collection for field locking with the specified form field names.
		/// </summary>
		/// <param name="excluded">
		/// <c>true</c> when the fields in the <paramref name="fieldNames" /> collection are not locked and all others are locked; <c>false</c> when all field names in the <paramref name="fieldNames" /> collection are locked and all others are not locked.
		/// </param>
		/// <param name="fieldNames">The list of unique <see cref="P:GemBox.Pdf.Forms.PdfField.Name" />s of the form fields.</param>
		/// <exception cref="T:System.ArgumentNullException">When <paramref name="fieldNames" /> is null or empty.</exception>
		public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, IEnumerable<string> fieldNames)
		{
			return SetLockedFields(excluded, fieldNames, null, nameof(fieldNames));
		}

		/// <summary>
		/// Sets new collection for field locking with the specified form field names.
		/// </summary>
		/// <param name="excluded">
		/// <c>true</c> when the fields in the <paramref name="fieldNames" /> collection are not locked and all others are locked; <c>false</c> when all field names in the <paramref name="fieldNames" /> collection are locked and all others are not locked.
		/// </param>
		/// <param name="fieldNames">The list of unique <see cref="P:GemBox.Pdf.Forms.PdfField.Name" />s of the form fields.</param>
		/// <exception cref="T:System.ArgumentNullException">When <paramref name="fieldNames" /> is null or empty.</exception>
		public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, params string[] fieldNames)
		{
			return SetLockedFields(excluded, fieldNames, fieldNames?.Length, nameof(fieldNames));
		}

		/// <summary>
		/// Sets new collection for field locking with the specified form fields.
		/// </summary>
		/// <param name="excluded">
		/// <c>true</c> when the form fields in the <paramref name="fields" /> collection are not locked and all others are locked; <c>false</c> when all form fields in the <paramref name="fields" /> collection are locked and all others are not locked.
		/// </param>
		/// <param name="fields">The list of the form fields.</param>
		/// <exception cref="T:System.ArgumentNullException">When <paramref name="fields" /> is null or empty.</exception>
		public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, IEnumerable<PdfField> fields)
		{
			// Fields are stored by Name, so renaming a field after this call does not update the
			// lock list.
			return SetLockedFields(excluded, fields?.Select(f => f.Name), null, nameof(fields));
		}

		/// <summary>
		/// Sets new collection for field locking with the specified form fields.
		/// </summary>
		/// <param name="excluded">
		/// <c>true</c> when the form fields in the <paramref name="fields" /> collection are not locked and all others are locked; <c>false</c> when all form fields in the <paramref name="fields" /> collection are locked and all others are not locked.
		/// </param>
		/// <param name="fields">The list of the form fields.</param>
		/// <exception cref="T:System.ArgumentNullException">When <paramref name="fields" /> is null or empty.</exception>
		public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, params PdfField[] fields)
		{
			return SetLockedFields(excluded, fields?.Select(f => f.Name), fields?.Length, nameof(fields));
		}

		/// <summary>
		/// Sets new collection for field locking with the specified form field names.
		/// </summary>
		/// <param name="fieldNames">The list of unique <see cref="P:GemBox.Pdf.Forms.PdfField.Name" />s of the form fields.</param>
		/// <exception cref="T:System.ArgumentNullException">When <paramref name="fieldNames" /> is null or empty.</exception>
		/// <remarks>
		/// <para>Sets locked fields where all form fields in the collection are locked and all others are not locked.</para>
		/// </remarks>
		public PdfSignatureLockedFieldCollection SetLockedFields(IEnumerable<string> fieldNames)
		{
			return SetLockedFields(false, fieldNames, null, nameof(fieldNames));
		}

		/// <summary>
		/// Sets new collection for field locking with the specified form field names.
		/// </summary>
		/// <param name="fieldNames">The list of unique <see cref="P:GemBox.Pdf.Forms.PdfField.Name" />s of the form fields.</param>
		/// <exception cref="T:System.ArgumentNullException">When <paramref name="fieldNames" /> is null or empty.</exception>
		/// <remarks>
		/// <para>Sets locked fields where all form fields in the collection are locked and all others are not locked.</para>
		/// </remarks>
		public PdfSignatureLockedFieldCollection SetLockedFields(params string[] fieldNames)
		{
			return SetLockedFields(false, fieldNames, fieldNames?.Length, nameof(fieldNames));
		}

		/// <summary>
		/// Sets new collection for field locking with the specified form fields.
		/// </summary>
		/// <param name="fields">The list of the form fields.</param>
		/// <exception cref="T:System.ArgumentNullException">When <paramref name="fields" /> is null or empty.</exception>
		/// <remarks>
		/// <para>Sets locked fields where all form fields in the collection are locked and all others are not locked.</para>
		/// </remarks>
		public PdfSignatureLockedFieldCollection SetLockedFields(IEnumerable<PdfField> fields)
		{
			return SetLockedFields(false, fields?.Select(f => f.Name), null, nameof(fields));
		}

		/// <summary>
		/// Sets new collection for field locking with the specified form fields.
		/// </summary>
		/// <param name="fields">The list of the form fields.</param>
		/// <exception cref="T:System.ArgumentNullException">When <paramref name="fields" /> is null or empty.</exception>
		/// <remarks>
		/// <para>Sets locked fields where all form fields in the collection are locked and all others are not locked.</para>
		/// </remarks>
		public PdfSignatureLockedFieldCollection SetLockedFields(params PdfField[] fields)
		{
			return SetLockedFields(false, fields?.Select(f => f.Name), fields?.Length, nameof(fields));
		}

		/// <summary>
		/// Signs the <see cref="T:GemBox.Pdf.Forms.PdfSignatureField" /> using <see cref="T:GemBox.Pdf.Security.PdfSigner" />.
		/// </summary>
		/// <param name="digitalIdFileName">The digital ID file name used to create the digital signature.</param>
		/// <param name="digitalIdPassword">The digital ID password used to create the digital signature.</param>
		/// <returns>
		/// The signed <see cref="T:GemBox.Pdf.Forms.PdfSignature" />.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// When <paramref name="digitalIdFileName" /> is <c>null</c>.
		/// </exception>
		/// <exception cref="T:System.InvalidOperationException">
		/// If this <see cref="T:GemBox.Pdf.Forms.PdfSignatureField" /> is not part of the document.
		/// </exception>
		/// <remarks>
		/// <para>
		/// The digital signature is set to the respective <see cref="P:GemBox.Pdf.Forms.PdfField.Value" />.
		/// </para>
		/// <para>
		/// The <c>.pfx</c> or <c>.p12</c> file (used as a digital ID file name for the digital signature creation) should contain the public and private key and should be password protected.
		/// </para>
		/// <note>To set the signer's custom space for estimated signature content length or the custom signer itself, use the <see cref="M:GemBox.Pdf.Forms.PdfSignatureField.Sign(GemBox.Pdf.Security.PdfSigner)" /> method.
		/// </note>
		/// </remarks>
		public PdfSignature Sign(string digitalIdFileName, string digitalIdPassword)
		{
			return Sign(new PdfSigner(digitalIdFileName, digitalIdPassword));
		}

		/// <summary>
		/// Signs the <see cref="T:GemBox.Pdf.Forms.PdfSignatureField" /> using <see cref="T:GemBox.Pdf.Security.PdfSigner" />.
		/// </summary>
		/// <param name="digitalIdSource">The digital ID source used to create the digital signature.</param>
		/// <returns>
		/// The signed <see cref="T:GemBox.Pdf.Forms.PdfSignature" />.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// When <paramref name="digitalIdSource" /> is <c>null</c>.
		/// </exception>
		/// <exception cref="T:System.ArgumentException">
		/// When <paramref name="digitalIdSource" /> has an unsupported type.
		/// </exception>
		/// <exception cref="T:System.InvalidOperationException">
		/// If this <see cref="T:GemBox.Pdf.Forms.PdfSignatureField" /> is not part of the document.
		/// </exception>
		/// <remarks>
		/// <para>
		/// The digital signature is set to the respective <see cref="P:GemBox.Pdf.Forms.PdfField.Value" />.
		/// </para>
		/// <para>
		/// Supported argument <paramref name="digitalIdSource" /> types are:
		/// <list type="bullet">
		/// <item>
		/// <description>.pfx or .p12 file as <see cref="T:System.String" />.</description>
		/// </item>
		/// <item>
		/// <description>.pfx or .p12 file as <see cref="T:System.Byte" />[].</description>
		/// </item>
		/// <item>
		/// <description>.pem file as <see cref="T:System.String" />.</description>
		/// </item>
		/// <item>
		/// <description><see cref="T:System.Security.Cryptography.X509Certificates.X509Certificate2" />.</description>
		/// </item>
		/// </list>
		/// The <c>.pfx</c> or <c>.p12</c> file should contain the public and private key and should be password protected.
		/// </para>
		/// <note>To set the signer's custom space for estimated signature content length or the custom signer itself, use the <see cref="M:GemBox.Pdf.Forms.PdfSignatureField.Sign(GemBox.Pdf.Security.PdfSigner)" /> method.
		/// </note>
		/// </remarks>
		public PdfSignature Sign(object digitalIdSource)
		{
			return Sign(new PdfSigner(digitalIdSource));
		}

		/// <summary>
		/// Signs the <see cref="T:GemBox.Pdf.Forms.PdfSignatureField" /> using a signer function.
		/// </summary>
		/// <param name="signer">
		/// Function that accepts <see cref="T:System.IO.Stream" /> as its argument and returns the signature.
		/// </param>
		/// <param name="signatureFormat">The signature format.</param>
		/// <param name="estimatedSignatureContentsLength">
		/// The estimated length of the signature content returned from the signer function.
		/// </param>
		/// <returns>
		/// The signed <see cref="T:GemBox.Pdf.Forms.PdfSignature" />.
		/// </returns>
		/// <exception cref="T:System.InvalidOperationException">
		/// If this <see cref="T:GemBox.Pdf.Forms.PdfSignatureField" /> is not part of the document.
		/// </exception>
		/// <remarks>
		/// <para>
		/// The digital signature is set to the respective <see cref="P:GemBox.Pdf.Forms.PdfField.Value" />.
		/// </para>
		/// </remarks>
		public PdfSignature Sign(Func<System.IO.Stream, byte[]> signer, PdfSignatureFormat signatureFormat, int estimatedSignatureContentsLength)
		{
			return Sign(new DelegateSigner(signer, signatureFormat, estimatedSignatureContentsLength));
		}

		/// <summary>
		/// Signs the <see cref="T:GemBox.Pdf.Forms.PdfSignatureField" /> using the specified <see cref="T:GemBox.Pdf.Security.PdfSigner" />.
		/// </summary>
		/// <param name="signer">The signer used to create the digital signature.</param>
		/// <returns>
		/// The signed <see cref="T:GemBox.Pdf.Forms.PdfSignature" />.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// When <paramref name="signer" /> is <c>null</c>.
		/// </exception>
		/// <exception cref="T:System.InvalidOperationException">
		/// If this <see cref="T:GemBox.Pdf.Forms.PdfSignatureField" /> is not part of the document, or a certification signature is created while another signature field is already signed.
		/// </exception>
		public PdfSignature Sign(PdfSigner signer)
		{
			return SignCore(signer, nameof(signer));
		}

		/// <summary>
		/// Timestamps the <see cref="T:GemBox.Pdf.Forms.PdfSignatureField" /> using the specified <see cref="T:GemBox.Pdf.Security.PdfTimestamper" />.
		/// </summary>
		/// <param name="timestamper">The timestamper used to create the timestamp signature.</param>
		/// <returns>
		/// The timestamp <see cref="T:GemBox.Pdf.Forms.PdfSignature" />.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// When <paramref name="timestamper" /> is <c>null</c>.
		/// </exception>
		/// <exception cref="T:System.InvalidOperationException">
		/// If this <see cref="T:GemBox.Pdf.Forms.PdfSignatureField" /> is not part of the document.
		/// </exception>
		public PdfSignature Timestamp(PdfTimestamper timestamper)
		{
			return SignCore(timestamper, nameof(timestamper));
		}

		private PdfSignature SignCore(SignatureProvider signer, string paramName)
		{
			if (signer == null)
				throw new ArgumentNullException(paramName);

			PdfInteractiveForm form = ParentForm;
			if (form == null)
				throw new InvalidOperationException(ExceptionMessages.FieldNotPartOfDocument(Name));

			// If the field is already signed by this same signer, the existing signature is
			// returned and nothing is written again, so repeated calls have no further effect.
			PdfSignature signature = Value;
			if (signature != null && signature.IsCreatedBy(signer))
				return signature;

			// The form is prepared for this field and signer before the signature object is
			// created from them.
			form.PrepareForSigning(this, signer);
			signature = signer.CreateSignature(this);

			// The certification check runs only after the signature exists, because only then is
			// it known whether it is a certification.
			if (signature.IsCertification())
			{
				// Any signed signature field blocks certification. This includes this field when
				// it already holds a signature from a different signer.
				if (form.Fields.Any(f => f.FieldType == PdfFieldType.Signature && f.Value != null))
					throw new InvalidOperationException("A certification signature cannot be added when the document already contains a signed signature field.");

				// Permissions are recorded before the value is stored, so a throw above leaves the
				// field's value unchanged.
				form.GetPermissions().SetCertification(signature);
			}

			SetValue(signature);
			return signature;
		}

		/// <summary>
		/// A signature widget is itself a signature field, so the bounds-based factory is reused.
		/// </summary>
		internal override PdfAnnotation CreateWidget(PdfRectangle bounds)
		{
			return Create(bounds);
		}

		/// <summary>
		/// For a field with kids, only kids that are signature fields are updated, and the parent's
		/// own appearance is skipped. A field without kids updates its own appearance.
		/// </summary>
		internal void UpdateSigningDate(DateTimeOffset? signingTime, DateTimeOffset now)
		{
			if (HasKids())
			{
				foreach (var kid in GetKids().GetItems())
				{
					var field = kid as PdfSignatureField;
					if (field != null)
						field.Appearance.UpdateSigningDate(signingTime, now);
				}
			}
			else
			{
				Appearance.UpdateSigningDate(signingTime, now);
			}
		}
	}
}
