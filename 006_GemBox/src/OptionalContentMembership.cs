/*
 * Wraps a PDF dictionary as an optional content membership dictionary (OCMD). The static
 * constructor describes the optional entries for the group list, the visibility policy and the
 * visibility expression, and registers a factory with DataSource2 so that instances are built from
 * existing dictionaries. Create starts from an empty dictionary and stamps its type through
 * InitializeDefaults. Accessors read and write through inheritable lookups.
 */
using System;

internal sealed class OptionalContentMembership : PdfBaseObject
{
	private static readonly PdfKeyDescriptor OcgsKey;
	private static readonly PdfKeyDescriptor PolicyKey;
	private static readonly PdfKeyDescriptor ExpressionKey;

	static OptionalContentMembership()
	{
		OcgsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708565), PdfObjectType2.DictionaryOrArray, 231, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		PolicyKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222279), PdfObjectType2.Name, 231, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		// The expression entry requires PDF 1.6; the other two entries are accepted from PDF 1.0.
		ExpressionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864708592), PdfObjectType2.Array, 231, PdfVersion.PDF_1_6, PdfRequirement.Optional, null);
		DataSource2.Register(TypeFactory.Create<OptionalContentMembership>(d => new OptionalContentMembership(d)));
	}

	private OptionalContentMembership(PdfDictionary dictionary) : base(dictionary)
	{
	}

	internal static OptionalContentMembership Create()
	{
		OptionalContentMembership membership = new OptionalContentMembership(PdfDictionary.Create());
		membership.InitializeDefaults();
		return membership;
	}

	internal override void InitializeDefaults() => this.ObjectType = AccessFlags.OCMD;

	internal override AccessFlags ObjectType
	{
		get => AnnotationExtensions.GetFlagValue(this, true, AccessFlags.OCMD);
		set => AnnotationExtensions.SetFlagValue(this, value, true, AccessFlags.OCMD);
	}

	private Operand GetOcgs() => this.Dictionary.GetInheritableValue(OcgsKey);

	private void SetOcgs(Operand value) => this.Dictionary.SetInheritableValue(OcgsKey, value);

	/// <summary>
	/// An explicit cast, which throws if the stored value has another type.
	/// </summary>
	private Utf8Sequence GetPolicyName() => (Utf8Sequence)this.Dictionary.GetInheritableValue(PolicyKey);

	private void SetPolicyName(Utf8Sequence value) => this.Dictionary.SetInheritableValue(PolicyKey, value);

	private PdfArray GetExpression() => (PdfArray)this.Dictionary.GetInheritableValue(ExpressionKey);

	private void SetExpression(PdfArray value) => this.Dictionary.SetInheritableValue(ExpressionKey, value);

	/// <summary>
	/// AnyOn, the PDF default policy, is written as null instead of a name; every other value is
	/// converted to its name.
	/// </summary>
	private void SetPolicy(VisibilityPolicy value) => this.Dictionary.SetInheritableValue(PolicyKey, value != VisibilityPolicy.AnyOn ? EnumConverter.ToName(value) : null);
}
