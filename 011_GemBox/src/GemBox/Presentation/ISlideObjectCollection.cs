/*
 * Adds a layout, lookup by name and IndexOf to a slide collection; IndexerName exposes the string
 * indexer as NamedItem.
 */
using System.Runtime.CompilerServices;

namespace GemBox.Presentation;

interface ISlideObjectCollection : ISlideCollection
{
	SlideLayout GetLayout();

	[IndexerName("NamedItem")]
	SlideObject this[string name] { get; }

	int IndexOf(SlideObject item);
}
