/*
 * Copies a destination and its action dictionary from one destination holder to another. Without a
 * copier, the source's own objects are assigned, made writable. With a copier, they are cloned,
 * either through a page cloner or through the copier's indirect-object copy, depending on
 * clonePages. After cloning, each go-to-page-view action on the target has its destination
 * resolved against the copier's source and cloned the same way.
 */
using GemBox.Pdf;
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;

internal static class PdfDestinationCopier
{
	public static void CopyDestination(this IPdfDestinationHolder target, IPdfDestinationHolder source, PdfDocumentCopier copier, bool clonePages)
	{
		var actionObject = source.GetActionObject();

		if (copier is null)
		{
			var objectValue = source.GetRawDestination();

			if (objectValue is not null)
			{
				// Only array destinations go through GetWritable(true). Any other raw destination
				// object is assigned as it is.
				target.SetRawDestination(objectValue.ObjectType == PdfBasicObjectType.Array ? ((PdfArray) objectValue).GetWritable(true) : objectValue);
			}

			if (actionObject is not null)
			{
				target.SetActionObject(((PdfDictionary) actionObject).GetWritable(true));
			}
		}
		else
		{
			var destination = source.Destination;

			if (destination is not null)
			{
				target.Destination = PdfDestination.FromArray(clonePages ? (PdfArray) new PdfPage.PageCloner(copier).CloneContainer(destination.RawArray) : destination.RawArray.Clone(copier.CopyIndirect));
			}

			if (actionObject is not null)
			{
				target.SetActionObject(clonePages ? new PdfPage.PageCloner(copier).CloneContainer((PdfDictionary) actionObject).GetWritable(false) : ((PdfDictionary) actionObject).Clone(copier.CopyIndirect));

				// The action dictionary was cloned as a whole, so nested page-view destinations
				// are rebuilt here using the same clonePages choice as the main destination.
				foreach (var action in target.Actions)
				{
					if (action.ActionType == PdfActionType.GoToPageView)
					{
						var goToViewAction = (PdfGoToPageViewAction) action;
						var rawDestination = goToViewAction.GetDestinationObject();

						if (rawDestination is not null)
						{
							// If the raw destination does not resolve in the source document, that
							// action's destination is left as cloned.
							destination = PdfDestination.Resolve(rawDestination, copier.GetSource());

							if (destination is not null)
							{
								goToViewAction.Destination = PdfDestination.FromArray(clonePages ? (PdfArray) new PdfPage.PageCloner(copier).CloneContainer(destination.RawArray) : destination.RawArray.Clone(copier.CopyIndirect));
							}
						}
					}
				}
			}
		}
		return;
	}
}
