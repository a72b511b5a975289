/// <summary>
/// Presents a form field's dictionary as an annotation. Label and Limit read values that the source
/// node inherits, and ReadIndex and WriteIndex map onto rotation. GetSourceNode casts the page to
/// FormFieldBase.
/// </summary>
internal abstract class ProxiedPropertyBase : AnnotationBase2
{
	private protected ProxiedPropertyBase(FormFieldBase field)
		: base(field.GetDictionaryObject())
	{
	}
	private protected virtual FormFieldBase GetSourceNode() =>
		(FormFieldBase)this.GetPage();

	public int ReadIndex() => this.GetRotation();

	public void WriteIndex(int value) => this.SetRotation(value);

	internal sealed override ByteSequence Label => (ByteSequence)this.GetSourceNode().FindInheritedValue(ContentsKey);

	internal sealed override void SetContents(ByteSequence value) => base.SetContents(value);

	internal sealed override int? Limit => ((CachedNumber)this.GetSourceNode().FindInheritedValue(LimitKey))?.GetInt32();

	internal sealed override void SetObjectOrder(int? value) => base.SetObjectOrder(value);
}
