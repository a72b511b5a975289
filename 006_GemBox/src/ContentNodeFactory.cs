/*
 * Builds content nodes for the document, tagging each as alternate or standard content from the
 * document's flag, and on layout adds a node sized from the element's extent.
 */
using System.Runtime.CompilerServices;

internal sealed class ContentNodeFactory : ElementFactoryBase<ContentKey, ContentNode, RenderContext>
{
	public ContentNodeFactory()
	{
	}

	[SpecialName]
	public override ItemList CreateDefaultItems()
	{
		var itemList = new ItemList();
		itemList.Add(this.GetDocument().IsAlternateContent() ? ContentKind.Alternate : ContentKind.Standard);

		return itemList;
	}

	public override void ApplyLayout(ContentElement element, RenderContext context)
	{
		var shape = new ContentNode(this.GetDocument());
		// Uses the same check as the default items, so laid-out nodes and defaults carry the same
		// content kind.
		shape.GetItems().Add(this.GetDocument().IsAlternateContent() ? ContentKind.Alternate : ContentKind.Standard);

		shape.GetItems().Add(new SizedElement(element.GetExtent(), element.GetExtent(), 0d, 0d));

		this.AddNode(shape);
	}

	public override void OnReset()
	{
	}
}
