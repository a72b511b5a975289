using GemBox.Document;

internal sealed partial class PreservedInlineElement : PreservedInline
{
	internal PreservedInlineElement(DocumentModel document) : base(document)
	{
	}

	/// <summary>
	/// Copies each property to a new element for the target document; only the value at line 551 is
	/// deep-cloned, the rest are shared.
	/// </summary>
	internal override Element CloneElement(DocumentModel document)
	{
		var preservedInline = new PreservedInlineElement(document);
		preservedInline.auqd(auqc());
		preservedInline.auqf(auqe());
		preservedInline.auqh(auqg());
		preservedInline.auqj(auqi());
		preservedInline.auql(auqk());
		preservedInline.auqn(auqm()?.Clone(true));
		preservedInline.auqp(auqo());
		return preservedInline;
	}

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>A string that represents the current object.</returns>
	public override string ToString()
	{
		// Capacity and second argument are sizing hints for the builder.
		var strBuilder = new dfx(27, 1);
		strBuilder.aoto(StringResources.bkga(-985453742));
		strBuilder.aotp<ui>(auqc());
		return strBuilder.aotl();
	}
}
