/*
 * Wraps a form field dictionary whose value is a signature, and gives it signing and field-locking
 * operations. The public Sign and Timestamp overloads each wrap their input in a signing scheme
 * and funnel into one private Sign. That method has the owning form prepare the field value, lets
 * the scheme produce the signature, records certification permissions when they apply, and then
 * stores the result through SetSignature, which also refreshes the cached appearance. The
 * SetLockedFields overloads all build a lock collection and store it under the "Lock" key,
 * replacing any lock already there.
 */
namespace GemBox.Pdf.Forms;

using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Operations;
using GemBox.Pdf.General;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

public sealed class PdfSignatureField : PdfField
{


	#region Fields

	/// <summary>
	/// Descriptor for the "Lock" entry, which must be written as an indirect object and needs PDF
	/// 1.5.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryPropertyDescriptor LockedFieldsProperty = new("Lock", PdfObjectType.Dictionary, 454, PdfVersion.PDF_1_5, PdfDictionaryPropertyRequirement.Indirect, null);

	/// <summary>
	/// Created on first access to Appearance and then reused, so every caller works with the same
	/// appearance wrapper.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfSignatureAppearance? appearance;

	#endregion


	#region Constructors

	static PdfSignatureField()
	{
		// Registers a factory so that the collection layer can wrap an existing PdfDictionary as a
		// PdfSignatureField.
		PdfBasicCollection.RegisterFactory(PdfCollectionFactory.Create<PdfSignatureField>(source => new PdfSignatureField(source)));
	}

	internal PdfSignatureField(PdfDictionary source) : base(source)
	{
	}

	#endregion


	#region Internal methods

	internal static PdfSignatureField Create(PdfRectangle rect)
	{
		var field = new PdfSignatureField(PdfDictionary.Create());
		field.Initialize(rect);
		return field;
	}

	private protected override void Initialize(PdfRectangle rect)
	{
		// The base setup for the widget rectangle runs first, and only then is the field type
		// marked as signature.
		base.Initialize(rect);
		SetFieldType(PdfFieldTypeKey.Signature);
	}

	#endregion


	#region Public properties

	public override PdfFieldType FieldType => PdfFieldType.Signature;

	public PdfSignatureAppearance Appearance => appearance ??= new(this);

	private protected override PdfAppearance? CommonAppearance => Appearance;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected override object? CommonValue
	{
		get => Value;
		set => Value = (PdfSignature?)value;
	}

	/// <summary>
	/// Only null is accepted, and it clears the signature; a non-null value throws because
	/// signatures are produced only by Sign or Timestamp.
	/// </summary>
	public PdfSignature? Value
	{
		set
		{
			if (value is not null)
				throw new InvalidOperationException(Resource.CannotCreateSignatureByValue);

			SetSignature(value);
		}
	}

	public bool Required
	{
		get => Flags.HasFlag(PdfFieldFlags.Required);
		set => SetFlag(PdfFieldFlags.Required, value);
	}

	#endregion


	#region Private methods

	private void SetSignature(PdfSignature? signature)
	{
		// Stores the signature's dictionary as the field value, or clears it on null, and the
		// appearance is redrawn from that new value.
		base.CommonValue = signature?.Source.ToObject();
		Appearance.UpdateValue();

		// On clearing, the form is told to drop its signature information, because that
		// information no longer matches the fields.
		if (signature == null)
			AcroForm?.InvalidateSignatureInfo();
	}

	#endregion


	#region Public properties

	public PdfSignatureLockedFieldCollection? LockedFields
	{
		set
		{
			if (value is not null)
				throw new InvalidOperationException(Resource.CannotCreateSignatureLockedFieldCollectionByValue);

			// Removing the entry leaves the field with no lock; any non-null value throws instead.
			Source.Remove(LockedFieldsProperty.GetKey());
		}
	}

	/// <summary>
	/// Creates a lock that applies to all fields, with no field list, and overwrites any existing
	/// "Lock" entry.
	/// </summary>
	public PdfSignatureLockedFieldCollection SetLockedFields()
	{
		var lockedFields = PdfSignatureLockedFieldCollection.Create();
		Source.Set(LockedFieldsProperty, lockedFields.Source.ToObject());
		return lockedFields;
	}

	/// <summary>
	/// Shared by the public overloads. A null or empty name list throws ArgumentNullException with
	/// the overload's message, and the count is passed on only as the initial array capacity.
	/// </summary>
	private PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, IEnumerable<string>? fieldNames, int? fieldNamesCount, string message)
	{
		if (fieldNames is null || !fieldNames.Any())
			throw new ArgumentNullException(Resource.LockedFieldsParameterName, message);

		var lockedFields = PdfSignatureLockedFieldCollection.Create(excluded, fieldNames, fieldNamesCount);
		Source.Set(LockedFieldsProperty, lockedFields.Source.ToObject());
		return lockedFields;
	}

	public PdfSignatureLockedFieldCollection SetLockedFields(
		bool excluded,
		IEnumerable<string>? fieldNames) =>
		SetLockedFields(excluded, fieldNames, null, Resource.TheParameterFieldNamesCannotBeNullOrEmpty);

	/// <summary>
	/// The params overloads pass their array length as capacity, while the enumerable overloads
	/// pass null, so those start with a capacity of 1.
	/// </summary>
	public PdfSignatureLockedFieldCollection SetLockedFields(
		bool excluded,
		params string[]? fieldNames) =>
		SetLockedFields(excluded, fieldNames, fieldNames?.Length, Resource.TheParameterFieldNamesCannotBeNullOrEmpty);

	public PdfSignatureLockedFieldCollection SetLockedFields(
		bool excluded,
		IEnumerable<PdfField>? fields) =>
		SetLockedFields(excluded, fields?.Select(field => field.Name), null, Resource.TheParameterFieldsCannotBeNullOrEmpty);

	public PdfSignatureLockedFieldCollection SetLockedFields(
		bool excluded,
		params PdfField[]? fields) =>
		SetLockedFields(excluded, fields?.Select(field => field.Name), fields?.Length, Resource.TheParameterFieldsCannotBeNullOrEmpty);

	/// <summary>
	/// Overloads without the excluded flag always build an Include lock, which locks only the
	/// listed fields.
	/// </summary>
	public PdfSignatureLockedFieldCollection SetLockedFields(
		IEnumerable<string>? fieldNames) =>
		SetLockedFields(false, fieldNames, null, Resource.TheParameterFieldNamesCannotBeNullOrEmpty);

	public PdfSignatureLockedFieldCollection SetLockedFields(
		params string[]? fieldNames) =>
		SetLockedFields(false, fieldNames, fieldNames?.Length, Resource.TheParameterFieldNamesCannotBeNullOrEmpty);

	public PdfSignatureLockedFieldCollection SetLockedFields(
		IEnumerable<PdfField>? fields) =>
		SetLockedFields(false, fields?.Select(field => field.Name), null, Resource.TheParameterFieldsCannotBeNullOrEmpty);

	public PdfSignatureLockedFieldCollection SetLockedFields(
		params PdfField[]? fields) =>
		SetLockedFields(false, fields?.Select(field => field.Name), fields?.Length, Resource.TheParameterFieldsCannotBeNullOrEmpty);

	public PdfSignature Sign(string digitalIdFileName, string digitalIdPassword) =>
		Sign(new PdfSigner(digitalIdFileName, digitalIdPassword));

	public PdfSignature Sign(object digitalIdSource) =>
		Sign(new PdfSigner(digitalIdSource));

	public PdfSignature Sign(Func<Stream, byte[]> signer, PdfSignatureFormat signatureFormat, int estimatedSignatureContentsLength) =>
		Sign(new Signer.PdfCustomSigner(signer, signatureFormat, estimatedSignatureContentsLength));

	public PdfSignature Sign(PdfSigner signer) => Sign(signer, nameof(signer));

	public PdfSignature Timestamp(PdfTimestamper timestamper) => Sign(timestamper, nameof(timestamper));

	/// <summary>
	/// Checks the scheme and the form, then returns early if the current signature was already
	/// applied with this scheme. Otherwise the form sets the field value, the scheme signs, and
	/// SetSignature stores the result.
	/// </summary>
	private PdfSignature Sign(ISigningScheme signingScheme, string paramName)
	{
		if (signingScheme == null)
			throw new ArgumentNullException(paramName);

		var formFlattener = AcroForm;
		if (formFlattener == null)
			throw new InvalidOperationException(string.Format(Resource.FieldIsNotAttachedToForm, Name));

		var signature = Value;
		if (signature != null && signature.IsAppliedWith(signingScheme))
			return signature;

		formFlattener.SetSignatureFieldValue(this, signingScheme);
		signature = signingScheme.Sign(this);

		if (signature.IsCertificationSignature())
		{
			// A certification signature is refused when any signature field of the form has a
			// value at this point, as read after the scheme has signed.
			if (formFlattener.Fields.Any(field => field is PdfSignatureField signatureField && signatureField.Value != null))
				throw new InvalidOperationException(Resource.CannotCreateMoreThanOneCertificationSignature);

			// The form's permissions then record this signature as its certification.
			formFlattener.GetPermissions().SetCertification(signature);
		}

		SetSignature(signature);
		return signature;
	}

	#endregion


	#region Internal methods

	internal override PdfAnnotation CreateWidget(PdfRectangle rect) => Create(rect);

	internal void SetHideOnPage(DateTimeOffset? firstSignDate, DateTimeOffset signDate)
	{
		// A group container passes the hide dates to each child that is a signature field and
		// skips other children; a plain field applies them to its own appearance.
		if (IsGroupFieldContainer())
		{
			foreach (var child in GetKids().GetItems())
			{
				if (child is PdfSignatureField signatureField)
					signatureField.Appearance.SetHideOnPage(firstSignDate, signDate);
			}
		}
		else
		{
			Appearance.SetHideOnPage(firstSignDate, signDate);
		}
	}

	#endregion
}
