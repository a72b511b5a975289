/*
 * Lazily yields the document's pictures first, then the pictures among the inlines of the given
 * list items. A null listItems yields only the document's pictures.
 */
using System.Collections.Generic;
using System.IO;
using GemBox.Document;

internal sealed class PictureStreamSource : StreamProviderBase<Stream>
{
	internal static IEnumerable<Picture> EnumeratePictures(DocumentModel document, IEnumerable<ListItem> listItems)
	{
		foreach (Picture picture in document.GetChildElements(true, ElementType.Picture))
		{
			yield return picture;
		}
		if (listItems == null)
		{
			yield break;
		}
		foreach (ListItem listItem in listItems)
		{
			foreach (Inline inline in listItem.Inlines)
			{
				if (inline.ElementType == ElementType.Picture)
				{
					yield return (Picture)inline;
				}
			}
		}
	}
}
