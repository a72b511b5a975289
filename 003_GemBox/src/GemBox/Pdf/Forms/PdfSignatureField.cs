using System.Diagnostics;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;
using GemBox.Pdf.Values;

namespace GemBox.Pdf.Forms;

/// <summary>
/// Represents a signature field. This field object type is required.
/// </summary>
/// <example>
/// For an example, see <see cref="PdfSignatureField.Value"/>.
/// </example>
internal sealed class PdfSignatureField : PdfField
{
    #region Fields

    /// <summary>
    /// Lock entry: an indirect dictionary, introduced in PDF 1.5.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo LockEntryInfo = new PdfDictionaryEntryInfo(
        "Lock",
        PdfValueTypes.Dictionary,
        454,
        PdfVersion.PDF_1_5,
        PdfValueOptions.Indirect);

    // Public lazy-initialized properties that use these fields won't be null.

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfSignatureAppearance? appearance;

    #endregion

    #region Construction

    internal static PdfSignatureField Create(PdfRectangle bounds)
    {
        var field = new PdfSignatureField(PdfDictionary.Create());
        field.Initialize(bounds);

        return field;
    }

    /// <summary>
    /// Registers a factory so that dictionaries attached as this type are wrapped as
    /// PdfSignatureField.
    /// </summary>
    static PdfSignatureField() =>
        PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfSignatureField(dictionary)));

    internal PdfSignatureField(PdfDictionary dictionary) : base(dictionary)
    {
    }

    #endregion

    #region Methods

    private protected override void Initialize(PdfRectangle bounds)
    {
        base.Initialize(bounds);
        // Marks the new field as a signature field after the base class has set up the bounds.
        FieldObjectType = PdfFieldObjectType.Signature;
    }

    #endregion

    #region Properties

    /// <inheritdoc />
    public override PdfFieldType FieldType => PdfFieldType.Signature;

    /// <summary>
    /// Gets the appearance of the field.
    /// </summary>
    public PdfSignatureAppearance Appearance => appearance ??= new PdfSignatureAppearance(this);

    private protected override PdfAppearance AppearanceCore => Appearance;

    private protected override object? ValueCore
    {
        get => Value;
        // The cast throws for non-signature values. The Value setter then rejects any non-null
        // value.
        set => Value = (PdfSignature?)value;
    }

    /// <summary>
    /// Gets or sets the value of the field. When set to <c>null</c>, the value of the field will be set to <c>null</c> and the signature will be
    /// removed from the field.
    /// </summary>
    /// <example>
    /// In the following code, the field named "Signature1" is used to sign an associated widget annotation. Then, the value is copied to the signature field named
    /// "NonsignatureField1", so that both the signature in the "Signature1" field and the value in the "NonsignatureField1" field are visible on the same
    /// single widget annotation. Finally, the signature is removed from the "Signature1" field.
    /// <code>
    /// <![CDATA[
    /// using GemBox.Pdf;
    /// using GemBox.Pdf.Security;
    ///
    /// PdfFormFlattenDescriptor flattenDescriptor = new PdfFormFlattenDescriptor();
    /// flattenDescriptor.Appearance.AcroForm.IncludedNames = new[] { "Signature1", "NonsignatureField1" };
    ///
    /// PdfDocument document = PdfDocument.Load("Signature.pdf", new PdfLoadOptions { FormFlattenDescriptor = flattenDescriptor });
    ///
    /// PdfSignatureField field1 = document.Form.Fields["Signature1"] as PdfSignatureField;
    /// PdfSignatureField field2 = document.Form.Fields["NonsignatureField1"] as PdfSignatureField;
    ///
    /// field1.Sign(new PdfSigner("certificate.pfx", "secret", new PdfSignatureOptions { HashAlgorithm = PdfHashAlgorithm.SHA256 }));
    /// field2.Value = field1.Value;
    /// field1.Value = null;
    /// field2.Widget.CopyAppearanceFrom(field1.Widget);
    ///
    /// document.Save("SignedAndFlattened.pdf");
    /// ]]>
    /// </code>
    /// </example>
    public PdfSignature? Value
    {
        get => ((PdfDictionary?)base.ValueCore)?.GetOrCreateAttachedObject<PdfSignature>();
        set
        {
            // Only Sign or Timestamp can store a signature, since they also set up the pending
            // signature and the author-signature rules.
            if (value != null)
                throw new InvalidOperationException($"The signature field's value can be set to null only (thus removing the signature from the field). To set a non-null value, use any {nameof(Sign)} method instead.");

            SetValue(value);
        }
    }

    /// <summary>
    /// Gets or sets the value that specifies whether field is required when exporting form data. This flag may be used
    /// to ensure that a signature field is signed before exporting the document. Not allowed for signature fields.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If the <see cref="PdfField.FieldType"/> is set to <see cref="PdfFieldType.Signature"/>, the value of this property has no effect.
    /// </para>
    /// <para>
    /// This is a convenience property that uses the <see cref="PdfField.FieldFlags"/> entry.
    /// </para>
    /// </remarks>
    public bool Required
    {
        get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Required);
        set => FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Required, value);
    }

    private void SetValue(PdfSignature? value)
    {
        // The field stores the indirect reference to the signature dictionary, not the dictionary
        // itself.
        base.ValueCore = value?.Dictionary.IndirectParent;
        // The appearance is refreshed on every change, including when the signature is removed.
        Appearance.OnChanged();

        // Removing a signature can change the form's signature flags, so they are recomputed.
        if (value is null)
            Form?.InvalidateSignatureFlags();
    }

    /// <summary>
    /// Gets or sets the values that specify a set of form fields that shall be locked. <c>null</c> when the entry is removed from the field.
    /// </summary>
    /// <remarks>
    /// This is a convenience property that overrides the <see cref="PdfSignature.LockedFields"/> property with the same purpose.
    /// </remarks>
    public PdfSignatureLockedFieldCollection? LockedFields
    {
        // Returns null when there is no Lock entry. Otherwise it reuses or creates the collection
        // attached to the dictionary.
        get => ((PdfDictionary?)dictionary[LockEntryInfo])?.GetOrCreateAttachedObject<PdfSignatureLockedFieldCollection>();
        set
        {
            if (value != null)
                throw new InvalidOperationException($"The signature field's {nameof(LockedFields)} property can be set to null only (thus removing the entry from the field). To set a non-null value, use any {nameof(SetLockedFields)} method instead.");

            // Setting null only removes the Lock entry. Non-null values must go through
            // SetLockedFields.
            dictionary.Remove(LockEntryInfo.Key);
        }
    }

    /// <summary>
    /// Sets the <see cref="LockedFields"/> collection to include all fields in the document.
    /// </summary>
    public PdfSignatureLockedFieldCollection SetLockedFields()
    {
        // A collection created with no names locks all fields in the document.
        var lockedFields = PdfSignatureLockedFieldCollection.Create();
        dictionary[LockEntryInfo] = lockedFields.Dictionary.IndirectParent;

        return lockedFields;
    }

    private PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, IEnumerable<string>? fieldNames, int? count, string paramName)
    {
        // An empty sequence is rejected with the same exception as null. Any() enumerates the
        // first element, so a one-pass sequence is consumed before Create reads it.
        if (fieldNames is null || !fieldNames.Any()) // Null or an empty sequence.
            throw new ArgumentNullException(paramName, "The parameter is either null or an empty sequence.");

        // count is known only for the array overloads and is null for plain sequences.
        var lockedFields = PdfSignatureLockedFieldCollection.Create(excluded, fieldNames, count);
        dictionary[LockEntryInfo] = lockedFields.Dictionary.IndirectParent;

        return lockedFields;
    }

    /// <summary>
    /// Sets the <see cref="LockedFields"/> collection to include a collection of field names.
    /// </summary>
    /// <param name="excluded">
    /// <c>true</c> if the <paramref name="fieldNames"/> should be
    /// <see cref="PdfSignatureLockedFieldCollection.Excluded">excluded</see>;
    /// <c>false</c> if the <paramref name="fieldNames"/> should be
    /// <see cref="PdfSignatureLockedFieldCollection.Included">included</see>.
    /// </param>
    /// <param name="fieldNames">
    /// The names of the fields to include or exclude from the <see cref="LockedFields"/> collection.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="fieldNames"/> is <c>null</c> or an empty sequence.</exception>
    public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, IEnumerable<string> fieldNames) =>
        SetLockedFields(excluded, fieldNames, null, nameof(fieldNames));

    /// <summary>
    /// Sets the <see cref="LockedFields"/> collection to include a collection of field names.
    /// </summary>
    /// <param name="excluded">
    /// <c>true</c> if the <paramref name="fieldNames"/> should be
    /// <see cref="PdfSignatureLockedFieldCollection.Excluded">excluded</see>;
    /// <c>false</c> if the <paramref name="fieldNames"/> should be
    /// <see cref="PdfSignatureLockedFieldCollection.Included">included</see>.
    /// </param>
    /// <param name="fieldNames">
    /// The names of the fields to include or exclude from the <see cref="LockedFields"/> collection.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="fieldNames"/> is <c>null</c> or an empty sequence.</exception>
    public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, params string[]? fieldNames) =>
        SetLockedFields(excluded, fieldNames, fieldNames?.Length, nameof(fieldNames));

    /// <summary>
    /// Sets the <see cref="LockedFields"/> collection to include a collection of fields.
    /// </summary>
    /// <param name="excluded">
    /// <c>true</c> if the <paramref name="fields"/> should be
    /// <see cref="PdfSignatureLockedFieldCollection.Excluded">excluded</see>;
    /// <c>false</c> if the <paramref name="fields"/> should be
    /// <see cref="PdfSignatureLockedFieldCollection.Included">included</see>.
    /// </param>
    /// <param name="fields">
    /// The fields to include or exclude from the <see cref="LockedFields"/> collection.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="fields"/> is <c>null</c> or an empty sequence.</exception>
    public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, IEnumerable<PdfField>? fields) =>
        SetLockedFields(excluded, fields?.Select(field => field.Name), null, nameof(fields));

    /// <summary>
    /// Sets the <see cref="LockedFields"/> collection to include a collection of fields.
    /// </summary>
    /// <param name="excluded">
    /// <c>true</c> if the <paramref name="fields"/> should be
    /// <see cref="PdfSignatureLockedFieldCollection.Excluded">excluded</see>;
    /// <c>false</c> if the <paramref name="fields"/> should be
    /// <see cref="PdfSignatureLockedFieldCollection.Included">included</see>.
    /// </param>
    /// <param name="fields">
    /// The fields to include or exclude from the <see cref="LockedFields"/> collection.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="fields"/> is <c>null</c> or an empty sequence.</exception>
    /// <example>
    /// For an example, see <see cref="PdfSignatureLockedFieldCollection.ChangedFieldNames"/>.
    /// </example>
    public PdfSignatureLockedFieldCollection SetLockedFields(bool excluded, params PdfField[]? fields) =>
        SetLockedFields(excluded, fields?.Select(field => field.Name), fields?.Length, nameof(fields));

    /// <summary>
    /// Uses <see cref="SetLockedFields(bool, IEnumerable{string})"/> with <paramref name="excluded"/> set to <c>false</c>.
    /// </summary>
    /// <param name="fieldNames">
    /// The names of the fields to include in the <see cref="LockedFields"/> collection.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="fieldNames"/> is <c>null</c> or an empty sequence.</exception>
    public PdfSignatureLockedFieldCollection SetLockedFields(IEnumerable<string> fieldNames) => SetLockedFields(false, fieldNames, null, nameof(fieldNames));

    /// <summary>
    /// Uses <see cref="SetLockedFields(bool, IEnumerable{string})"/> with <paramref name="excluded"/> set to <c>false</c>.
    /// </summary>
    /// <param name="fieldNames">
    /// The names of the fields to include in the <see cref="LockedFields"/> collection.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="fieldNames"/> is <c>null</c> or an empty sequence.</exception>
    public PdfSignatureLockedFieldCollection SetLockedFields(params string[]? fieldNames) => SetLockedFields(false, fieldNames, fieldNames?.Length, nameof(fieldNames));

    /// <summary>
    /// Uses <see cref="SetLockedFields(bool, IEnumerable{PdfField})"/> with <paramref name="excluded"/> set to <c>false</c>.
    /// </summary>
    /// <param name="fields">
    /// The fields to include in the <see cref="LockedFields"/> collection.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="fields"/> is <c>null</c> or an empty sequence.</exception>
    public PdfSignatureLockedFieldCollection SetLockedFields(IEnumerable<PdfField>? fields) => SetLockedFields(false, fields?.Select(field => field.Name), null, nameof(fields));

    /// <summary>
    /// Uses <see cref="SetLockedFields(bool, IEnumerable{PdfField})"/> with <paramref name="excluded"/> set to <c>false</c>.
    /// </summary>
    /// <param name="fields">
    /// The fields to include in the <see cref="LockedFields"/> collection.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="fields"/> is <c>null</c> or an empty sequence.</exception>
    /// <example>
    /// In the following code, the field named "Signature1" is used to sign the document. Then, that field is locked, along with another field named "MyField1".
    /// Finally, the two signature fields are validated.
    /// <code>
    /// <![CDATA[
    /// using GemBox.Pdf;
    /// using GemBox.Pdf.Security;
    ///
    /// PdfDocument document = PdfDocument.Load("Signature.pdf");
    ///
    /// PdfField field1 = document.Form.Fields["Signature1"];
    /// PdfField field2 = document.Form.Fields["MyField1"];
    /// PdfSignatureField signedField = document.Form.Fields["SignedField"] as PdfSignatureField;
    ///
    /// PdfSignature signature = signedField.Sign("certificate.pfx", "secret");
    /// signature.LockedFields = PdfSignatureLockedFieldCollection.Create(false, field1, field2);
    ///
    /// PdfSignatureValidationResult result = signedField.Validate();
    /// PdfSignatureValidationResult undeletableResult = field2.Validate(true);
    ///
    /// Console.WriteLine(result);
    /// foreach (string name in signature.LockedFields.ChangedFieldNames)
    ///     Console.WriteLine(name);
    /// Console.WriteLine();
    /// Console.WriteLine(undeletableResult);
    /// ]]>
    /// </code>
    /// </example>
    public PdfSignatureLockedFieldCollection SetLockedFields(params PdfField[]? fields) => SetLockedFields(false, fields?.Select(field => field.Name), fields?.Length, nameof(fields));

    /// <summary>
    /// Uses this field's signature to sign the contained document.
    /// </summary>
    /// <returns>The <see cref="PdfSignature"/> object that uses this field's signature.</returns>
    /// <param name="digitalIdFileName">
    /// The file name of the PKCS#12 or PKCS#7 file which contains your digital ID. Relative path is relative to <see cref="Environment.CurrentDirectory"/>.
    /// See <see cref="PdfSigner.DigitalId"/> for more info.
    /// </param>
    /// <param name="digitalIdPassword">
    /// The password for the file which contains your digital ID or <c>null</c> if the file is not password protected.
    /// See <see cref="PdfSigner.DigitalIdPassword"/> for more info.
    /// </param>
    /// <exception cref="InvalidOperationException">An exception occurred during the initialization of <see cref="PdfSigner.SignatureOptions"/>.</exception>
    public PdfSignature Sign(string? digitalIdFileName, string? digitalIdPassword) => Sign(new PdfSigner(digitalIdFileName, digitalIdPassword));

    /// <summary>
    /// Uses this field's signature to sign the contained document. The digital ID is specified explicitly.
    /// </summary>
    /// <returns>The <see cref="PdfSignature"/> object that uses this field's signature.</returns>
    /// <param name="digitalIdSource">
    /// Your digital ID, either as a <see cref="byte"/> array or as a <see cref="PdfCertificate"/>.
    /// See <see cref="PdfSigner.DigitalId"/> for more info.
    /// </param>
    /// <exception cref="InvalidOperationException">An exception occurred during the initialization of <see cref="PdfSigner.SignatureOptions"/>.</exception>
    /// <exception cref="ArgumentException">
    /// <para>An exception occurred when <paramref name="digitalIdSource"/> could not be read as a certificate.</para>
    /// <para>- or -</para>
    /// <para>The certificate does not contain accessible private key.</para>
    /// </exception>
    public PdfSignature Sign(object? digitalIdSource) => Sign(new PdfSigner(digitalIdSource));

    /// <summary>
    /// Uses this field's signature to sign the contained document.
    /// </summary>
    /// <returns>The <see cref="PdfSignature"/> object that uses this field's signature.</returns>
    public PdfSignature Sign(Func<Stream, byte[]> signer, PdfSignatureFormat signatureFormat, int estimatedSignatureContentsLength)
    {
        // Wraps the callback in an external signer that uses the given format and the expected
        // size of the signature contents.
        return Sign(new PdfExternalSigner(signer, signatureFormat, estimatedSignatureContentsLength));
    }

    /// <summary>
    /// Uses the information in a signer to create and store a signature within the field. This method can also overwrite an existing signature.
    /// </summary>
    /// <returns>The <see cref="PdfSignature"/> object that uses this field's signature.</returns>
    /// <param name="signer">The signer to use.</param>
    public PdfSignature Sign(PdfSigner signer) => SignOrTimestamp(signer, nameof(signer));

    /// <summary>
    /// Uses the information in a timestamper to timestamp and store the document within the field. This method can also overwrite an existing signature.
    /// This method should be used when adding a document timestamp signature to a PDF 2.0 document. Otherwise, use an appropriate overload of the
    /// <see cref="Sign(PdfSigner)"/> method to sign and timestamp the document using a cryptographic digital ID.
    /// </summary>
    /// <returns>The <see cref="PdfSignature"/> object that uses this field's signature.</returns>
    /// <param name="timestamper">The timestamper to use.</param>
    public PdfSignature Timestamp(PdfTimestamper timestamper) => SignOrTimestamp(timestamper, nameof(timestamper));

    private PdfSignature SignOrTimestamp(IPdfSigner? signerOrTimestamper, string paramName)
    {
        // paramName lets the exception name the parameter of the public Sign or Timestamp method
        // that was called.
        if (signerOrTimestamper is null)
            throw new ArgumentNullException(paramName);

        var form = Form;
        if (form is null)
            throw new InvalidOperationException(Messages.SignatureFieldNotContainedInForm(Name));

        var signature = Value;

        // An existing signature is reused if it accepts the new content. Otherwise a fresh
        // signature is created below.
        if (signature != null && signature.OverwriteContent(signerOrTimestamper))
            return signature;

        // The field is registered as pending before the signature is initialized, since
        // initialization may depend on that state.
        form.SetPendingSignature(this, signerOrTimestamper);
        signature = signerOrTimestamper.InitializeSignature(this);

        if (signature.IsAuthorSignature)
        {
            // An author signature is allowed only while no signature field in the form has a value
            // yet.
            if (form.Fields.Any(field => field.FieldType == PdfFieldType.Signature && field.Value != null))
                throw new InvalidOperationException("The document can contain only one author signature and it shall be the value of the first signed field in the document. It enables the author to specify what changes shall be permitted to be made to the document.");

            form.Document.SetAuthorSignature(signature);
        }

        // The value is set last, after the author-signature check, so a rejected signature is
        // never stored in the field.
        SetValue(signature);

        return signature;
    }

    #endregion

    internal override PdfAnnotation CreateClone(PdfRectangle bounds) => Create(bounds);

    /// <summary>
    /// Intentionally empty, because signature values are never copied to a clone.
    /// </summary>
    internal override void CloneValueMembersBeforeInsert(PdfField source)
    {
    }
}
