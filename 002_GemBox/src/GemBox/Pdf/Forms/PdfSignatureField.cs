using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;
using GemBox.Pdf.Actions;
using GemBox.Pdf;

#pragma warning disable 618

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a signature form field.
	/// </summary>
	public sealed partial class PdfSignatureField : PdfField
	{
		internal static readonly PdfEntryDescriptor LockKey;

		private PdfSignatureAppearance appearance;

		static PdfSignatureField()
		{
			// The lock dictionary must be stored as an indirect object, which is why every writer
			// below calls GetIndirect before SetEntry.
			LockKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898144398), PdfObjectType2.Dictionary, 454, PdfVersion.PDF_1_5, PdfRequirement.Indirect, null);
			// Registering the factory lets a parsed field dictionary be wrapped as this type
			// instead of a generic field.
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfSignatureField>(a => new PdfSignatureField(a)));
		}

		internal PdfSignatureField(PdfDictionary a)
			: base(a)
		{
		}

		internal static PdfSignatureField Create(PdfRectangle a)
		{
			PdfSignatureField b = new PdfSignatureField(PdfDictionary.Create());
			b.InitializeWidget(a);
			return b;
		}

		private protected override void InitializeWidget(PdfRectangle a)
		{
			base.InitializeWidget(a);
			SetFieldType(FormFieldType.Signature);
		}

		/// <summary>
		/// Gets the type of the form field.
		/// </summary>
		public override PdfFieldType FieldType
		{
			get
			{
				return PdfFieldType.Signature;
			}
		}

		/// <summary>
		/// Gets the appearance of the field.
		/// </summary>
		public PdfSignatureAppearance Appearance
		{
			get
			{
				// Created lazily and cached, so every caller shares one appearance object for this
				// field.
				return appearance ?? (appearance = new PdfSignatureAppearance(this));
			}
		}

		private protected override PdfAppearance GetAppearance()
		{
			return Appearance;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override object ValueObject
		{
			get
			{
				return Value;
			}

			set
			{
				Value = (PdfSignature)value;
			}
		}

		/// <summary>
		/// Gets or sets the signature of the field. Only a <strong>null</strong> reference can be set, which removes the signature.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// The <paramref name="value" /> is not <strong>null</strong> reference.
		/// </exception>
		public PdfSignature Value
		{
			get
			{
				return GetSignature();
			}

			set
			{
				// A signature can only come from Sign or Timestamp; this setter exists only to
				// remove one, so any non-null value is rejected.
				if (value != null)
					throw new InvalidOperationException(ResourceStrings.ResolveString(1898144385));

				SetValue(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the property is required in order for the interactive form to be valid when printing.
		/// </summary>
		public bool Required
		{
			get
			{
				return EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Required);
			}

			set
			{
				SetFieldFlags(EnumFlags.ModifyFlags(GetFieldFlags(), FieldFlag.Required, value));
			}
		}

		private void SetValue(PdfSignature a)
		{
			// The field value points to the signature dictionary by indirect reference; null
			// clears it.
			base.ValueObject = a != null ? a.GetDictionary().GetIndirect() : null;
			// The drawn appearance depends on whether a signature is present, so it is rebuilt on
			// every change.
			Appearance.Invalidate();

			// Signature flags are refreshed only on removal; when signing, the form is updated
			// through AssignSignatureField instead.
			if (a == null)
				Form?.UpdateSigFlags();
		}

		/// <summary>
		/// Sets the field names that are locked by the signature field; only a <strong>null</strong> reference is accepted, which removes the locked fields.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// The <paramref name="value" /> is not <strong>null</strong> reference.
		/// </exception>
		public PdfSignatureLockedFieldCollection LockedFields
		{
			set
			{
				if (value != null)
					throw new InvalidOperationException(ResourceStrings.ResolveString(1898144551));

				// Setting null drops the lock entry, so the field no longer locks anything.
				FieldDictionary.Remove(LockKey.GetPdfName());
			}
		}

		/// <summary>
		/// Sets locked fields and returns a collection of all fields as being locked.
		/// </summary>
		/// <returns>Collection of locked fields</returns>
		public PdfSignatureLockedFieldCollection SetLockedFields()
		{
			// The new collection has the All action and no field list, so every field is locked.
			PdfSignatureLockedFieldCollection a = PdfSignatureLockedFieldCollection.CreateAll();
			FieldDictionary.SetEntry(LockKey, a.GetDictionary().GetIndirect());
			return a;
		}

		private PdfSignatureLockedFieldCollection SetLockedFieldsCore(bool a, IEnumerable<string> b, int? c, string d)
		{
			// An empty sequence is rejected like null, so an Include or Exclude lock is never
			// written with an empty name list.
			if (b == null || !b.Any())
				throw new ArgumentNullException(d, ResourceStrings.ResolveString(1898144748));

			// The count is only a capacity hint; it is null for lazy sequences, which may be
			// enumerated twice here (by Any and again while copying).
			PdfSignatureLockedFieldCollection e = PdfSignatureLockedFieldCollection.CreateWithFields(a, b, c);
			FieldDictionary.SetEntry(LockKey, e.GetDictionary().GetIndirect());
			return e;
		}

		/// <summary>
		/// Sets a collection of locked fields using the specified field names.
		/// </summary>
		/// <param name="excluded">Determines whether locked fields include or exclude specified fields.</param>
		/// <param name="fieldNames">Collection of field names</param>
		/// <returns>Collection of locked fields</returns>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="fieldNames" /> is a <strong>null</strong> reference.
		/// </exception>
		/// <seealso cref="PdfSignatureLockedFieldCollection.All" />
		/// <seealso cref="PdfSignatureLockedFieldCollection.Permission" />
		public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, IEnumerable<string> fieldNames)
		{
			return SetLockedFieldsCore(excluded, fieldNames, null, ResourceStrings.ResolveString(1898143797));
		}

		/// <summary>
		/// Sets a collection of locked fields using the specified field names.
		/// </summary>
		/// <param name="excluded">Determines whether locked fields include or exclude specified fields.</param>
		/// <param name="fieldNames">Field names</param>
		/// <returns>Collection of locked fields</returns>
		public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, params string[] fieldNames)
		{
			// The array length is passed so the PDF array is sized once up front.
			return SetLockedFieldsCore(excluded, fieldNames, fieldNames?.Length, ResourceStrings.ResolveString(1898143797));
		}

		/// <summary>
		/// Sets a collection of locked fields using the specified fields.
		/// </summary>
		/// <param name="excluded">Determines whether locked fields include or exclude specified fields.</param>
		/// <param name="fields">Collection of fields</param>
		/// <returns>Collection of locked fields</returns>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="fields" /> is a <strong>null</strong> reference.
		/// </exception>
		/// <seealso cref="PdfSignatureLockedFieldCollection.All" />
		/// <seealso cref="PdfSignatureLockedFieldCollection.Permission" />
		public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, IEnumerable<PdfField> fields)
		{
			// Only names are stored, so a field renamed later no longer matches its lock entry.
			return SetLockedFieldsCore(excluded, fields?.Select(a => a.Name), null, ResourceStrings.ResolveString(1898146530));
		}

		/// <summary>
		/// Sets a collection of locked fields using the specified fields.
		/// </summary>
		/// <param name="excluded">Determines whether locked fields include or exclude specified fields.</param>
		/// <param name="fields">Fields</param>
		/// <returns>Collection of locked fields</returns>
		public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, params PdfField[] fields)
		{
			return SetLockedFieldsCore(excluded, fields?.Select(a => a.Name), fields?.Length, ResourceStrings.ResolveString(1898146530));
		}

		/// <summary>
		/// Sets a collection of locked fields using the specified field names.
		/// </summary>
		/// <param name="fieldNames">Collection of field names</param>
		/// <returns>Collection of locked fields</returns>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="fieldNames" /> is a <strong>null</strong> reference.
		/// </exception>
		/// <seealso cref="PdfSignatureLockedFieldCollection.All" />
		/// <seealso cref="PdfSignatureLockedFieldCollection.Permission" />
		public PdfSignatureLockedFieldCollection SetLockedFields(IEnumerable<string> fieldNames)
		{
			return SetLockedFieldsCore(false, fieldNames, null, ResourceStrings.ResolveString(1898143797));
		}

		/// <summary>
		/// Sets a collection of locked fields using the specified field names.
		/// </summary>
		/// <param name="fieldNames">Field names</param>
		/// <returns>Collection of locked fields</returns>
		public PdfSignatureLockedFieldCollection SetLockedFields(params string[] fieldNames)
		{
			return SetLockedFieldsCore(false, fieldNames, fieldNames?.Length, ResourceStrings.ResolveString(1898143797));
		}

		/// <summary>
		/// Sets a collection of locked fields using the specified fields.
		/// </summary>
		/// <param name="fields">Collection of fields</param>
		/// <returns>Collection of locked fields</returns>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="fields" /> is a <strong>null</strong> reference.
		/// </exception>
		/// <seealso cref="PdfSignatureLockedFieldCollection.All" />
		/// <seealso cref="PdfSignatureLockedFieldCollection.Permission" />
		public PdfSignatureLockedFieldCollection SetLockedFields(IEnumerable<PdfField> fields)
		{
			return SetLockedFieldsCore(false, fields?.Select(a => a.Name), null, ResourceStrings.ResolveString(1898146530));
		}

		/// <summary>
		/// Sets a collection of locked fields using the specified fields.
		/// </summary>
		/// <param name="fields">Fields</param>
		/// <returns>Collection of locked fields</returns>
		public PdfSignatureLockedFieldCollection SetLockedFields(params PdfField[] fields)
		{
			return SetLockedFieldsCore(false, fields?.Select(a => a.Name), fields?.Length, ResourceStrings.ResolveString(1898146530));
		}

		/// <summary>
		/// Creates and sets the cryptographic signature using the specified digital ID credentials.
		/// </summary>
		/// <param name="digitalIdFileName">The file name of a file containing digital ID credentials.</param>
		/// <param name="digitalIdPassword">The password to private key in the digital ID credentials.</param>
		/// <returns>The <see cref="PdfSignature" /> object.</returns>
		/// <exception cref="InvalidOperationException">
		/// The interactive form is not associated with the document.
		/// </exception>
		public PdfSignature Sign(string digitalIdFileName, string digitalIdPassword)
		{
			return Sign(new PdfSigner(digitalIdFileName, digitalIdPassword));
		}

		/// <summary>
		/// Creates and sets the cryptographic signature using the specified <see cref="PdfSigner" /> object.
		/// </summary>
		/// <param name="digitalIdSource">A source of digital ID credentials that might include file name, server
		/// address, local certificate store or key container, or similar.</param>
		/// <returns>The <see cref="PdfSignature" /> object.</returns>
		/// <exception cref="InvalidOperationException">
		/// The interactive form is not associated with the document.
		/// </exception>
		public PdfSignature Sign(object digitalIdSource)
		{
			return Sign(new PdfSigner(digitalIdSource));
		}

		/// <summary>
		/// Creates and sets the cryptographic signature using the specified signer delegate that might include file
		/// name, server address, local certificate store or key container, or similar.
		/// </summary>
		/// <param name="signer">The delegate that handles signing of data.</param>
		/// <param name="signatureFormat">The cryptographic signature format.</param>
		/// <param name="estimatedSignatureContentsLength">The estimated length of returned signature from the
		/// <paramref name="signer" /> delegate.</param>
		/// <returns>The <see cref="PdfSignature" /> object.</returns>
		public PdfSignature Sign(Func<Stream, byte[]> signer, PdfSignatureFormat signatureFormat, int estimatedSignatureContentsLength)
		{
			return Sign(new DelegateSigner(signer, signatureFormat, estimatedSignatureContentsLength));
		}

		/// <summary>
		/// Creates and sets the cryptographic signature using the specified <see cref="PdfSigner" /> object.
		/// </summary>
		/// <param name="signer">The <see cref="PdfSigner" /> object.</param>
		/// <returns>The <see cref="PdfSignature" /> object.</returns>
		/// <exception cref="ArgumentNullException">The <paramref name="signer" /> is <strong>null</strong>.</exception>
		/// <exception cref="InvalidOperationException">
		/// The interactive form is not associated with the document.
		/// </exception>
		/// <seealso cref="PdfSignatureFormat" />
		public PdfSignature Sign(PdfSigner signer)
		{
			return SignCore(signer, ResourceStrings.ResolveString(1898143782));
		}

		/// <summary>
		/// Creates and sets the document timestamp using the specified <see cref="PdfTimestamper" /> object that specifies the remote timestamp authority.
		/// </summary>
		/// <param name="timestamper">The <see cref="PdfTimestamper" /> object.</param>
		/// <returns>The <see cref="PdfSignature" /> object that stores timestamp.</returns>
		/// <exception cref="ArgumentNullException">The <paramref name="timestamper" /> is <strong>null</strong>.</exception>
		/// <exception cref="InvalidOperationException">
		/// The interactive form is not associated with the document.
		/// </exception>
		public PdfSignature Timestamp(PdfTimestamper timestamper)
		{
			return SignCore(timestamper, ResourceStrings.ResolveString(1898143835));
		}

		/// <summary>
		/// The parameter name is passed in so the ArgumentNullException names the public argument
		/// of whichever entry point was called (signer or timestamper).
		/// </summary>
		private PdfSignature SignCore(SignatureHandler a, string b)
		{
			if (a == null)
				throw new ArgumentNullException(b);

			PdfInteractiveForm c = Form;
			// Signing needs the document reached through the form, so a field that is not part of
			// a form cannot be signed.
			if (c == null)
				throw new InvalidOperationException(MessageFormatter.FormatContext(Name));

			PdfSignature d = Value;
			// If the field already holds a signature that can be written with this handler, it is
			// reused and no new signature is created.
			if (d != null && d.WriteSignature(a))
				return d;

			// The form is told about the field before the signature is created, so creation sees
			// the field as assigned.
			c.AssignSignatureField(this, a);
			d = a.CreateSignature(this);

			// A signature with a permission lock must be the first signature in the document; once
			// any field is signed, adding one throws.
			if (d.HasPermissionLock())
			{
				if (c.Fields.Any(f => f.FieldType == PdfFieldType.Signature && f.Value != null))
					throw new InvalidOperationException(ResourceStrings.ResolveString(1898143813));

				c.GetDocument().SetPermissionSignature(d);
			}

			// Stored last, so a throw above leaves the field value unchanged.
			SetValue(d);
			return d;
		}

		internal override PdfAnnotation CreateAnnotation(PdfRectangle a)
		{
			return Create(a);
		}

		internal void UpdateAppearanceDates(DateTimeOffset? a, DateTimeOffset b)
		{
			// Widgets that share a parent name stand for one logical field, so every sibling
			// signature appearance gets the same dates.
			if (UsesParentName())
			{
				foreach (IOperationState c in GetParentNode().GetChildren())
				{
					if (c is PdfSignatureField d)
						d.Appearance.ApplySigningDate(a, b);
				}
			}
			else
			{
				Appearance.ApplySigningDate(a, b);
			}
		}
	}
}
