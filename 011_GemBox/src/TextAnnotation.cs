/*
 * Represents a text annotation whose settings live in a PropertyStore keyed by four static
 * PropertyDefinitions. The open flag and the kind are declared for PDF 1.0, and the two state
 * entries for PDF 1.5; all four are optional. Create builds an instance from a fresh factory
 * context and initializes it. CopyFrom copies the shared base data first and then the four
 * entries.
 */
using System;

internal sealed class TextAnnotation : AnnotationBase
{
	private static readonly PropertyDefinition OpenProperty;
	private static readonly PropertyDefinition KindProperty;
	private static readonly PropertyDefinition StateProperty;
	private static readonly PropertyDefinition StateModelProperty;

	private AnnotationPopup popup;

	static TextAnnotation()
	{
		OpenProperty = new PropertyDefinition(StringDecoder.bfzi(-757152554), PdfValueType.Boolean, 402, PdfVersion.PDF_1_0, PropertyRequirement.Optional, default(PropertyRequirement?));
		KindProperty = new PropertyDefinition(StringDecoder.bfzi(-757153464), PdfValueType.Name, 402, PdfVersion.PDF_1_0, PropertyRequirement.Optional, default(PropertyRequirement?));
		StateProperty = new PropertyDefinition(StringDecoder.bfzi(-757152541), PdfValueType.String, 402, PdfVersion.PDF_1_5, PropertyRequirement.Optional, default(PropertyRequirement?));
		StateModelProperty = new PropertyDefinition(StringDecoder.bfzi(-757152529), PdfValueType.String, 402, PdfVersion.PDF_1_5, PropertyRequirement.Optional, default(PropertyRequirement?));

		// Registers a factory so TextAnnotation instances can be created through TypeRegistry from
		// an ObjectFactoryContext.
		TypeRegistry.bajy(TypeHelper.bpto<TextAnnotation>(new Func<ObjectFactoryContext, TextAnnotation>(context => new TextAnnotation(context))));
	}

	private TextAnnotation(ObjectFactoryContext context)
		: base(context)
	{
	}

	internal static TextAnnotation Create(AnnotationInit init)
	{
		TextAnnotation annotation = new TextAnnotation(ObjectFactoryContext.brsl());
		annotation.__n5c878553982daa8accda9525(init);
		return annotation;
	}

	private protected override void __n5c878553982daa8accda9525(AnnotationInit init)
	{
		this.cave(AnnotationType.Text);
		this.cavj(init);
	}

	public override AnnotationType GetTextKind()
	{
		return AnnotationType.Text;
	}

	public AnnotationPopup GetPopup()
	{
		// The popup is created on first call and cached, so later calls return the same instance.
		return this.popup ?? (this.popup = new AnnotationPopup(this));
	}

	private protected override PopupOwner GetPopupOwner()
	{
		return this.GetPopup();
	}

	public string GetContents()
	{
		return this.__n4443811caf41e78168e260cb();
	}

	public void SetContents(string value)
	{
		this.__n137f14949c466b2282c5e715(value);
	}

	public bool GetOpen()
	{
		// An absent entry falls back to BooleanValue.bqxl().
		return ((BooleanValue)this.PropertyStore.brtj(OpenProperty) ?? BooleanValue.bqxl()).bqxn();
	}

	public void SetOpen(bool value)
	{
		// False removes the entry instead of storing false, so GetOpen then reads the fallback.
		this.PropertyStore.brtk(OpenProperty, value ? BooleanValue.bqxm() : null);
	}

	internal void SetKind(AnnotationKind kind)
	{
		// TextNote removes the entry rather than storing a name.
		this.PropertyStore.brtk(KindProperty, kind != AnnotationKind.TextNote ? EnumConverter.bsni<AnnotationKind>(kind) : null);
	}

	internal override AnnotationCopy CloneAnnotation(AnnotationInit init)
	{
		return Create(init);
	}

	internal override void CopyFrom(AnnotationCopy source)
	{
		base.CopyFrom(source);
		// The cast throws InvalidCastException if source is not a TextAnnotation.
		this.CopyTextAnnotationFrom((TextAnnotation)source);
	}

	private void CopyTextAnnotationFrom(TextAnnotation source)
	{
		this.SetContents(source.GetContents());
		this.SetOpen(source.GetOpen());
		// The raw entries are copied, so a missing kind or state in source also clears it here.
		this.PropertyStore.brtk(KindProperty, source.PropertyStore.brtj(KindProperty));
		this.PropertyStore.brtk(StateProperty, source.PropertyStore.brtj(StateProperty));
		this.PropertyStore.brtk(StateModelProperty, source.PropertyStore.brtj(StateModelProperty));
	}
}
