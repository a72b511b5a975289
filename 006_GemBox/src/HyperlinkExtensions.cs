/*
 * Copies a link holder's destination and action onto another holder. Without clone options the raw
 * objects are copied directly. With options, each indirect reference is either remapped through a
 * PdfPage.ResourceMapper or passed through options.MapObject, depending on remap.
 */
using System;

internal static class HyperlinkExtensions
{
	public static void CopyHyperlinks(this ILinkHolder target, ILinkHolder source, CloneOptions2 options, bool remap)
	{
		Operand action = source.GetRawAction();

		// Array destinations are deep-cloned, while any other destination object is shared with
		// the source. The action is always deep-cloned as a dictionary.
		if (options == null)
		{
			Operand rawDestination = source.GetRawDestination();

			if (rawDestination != null)
			{
				target.SetRawDestination(rawDestination.GetObjectType() == PdfObjectType.Array ? ((PdfArray)rawDestination).CloneObject(true) : rawDestination);
			}

			if (action != null)
			{
				target.SetRawAction(((PdfDictionary)action).CloneObject(true));
			}
		}
		else
		{
			Destination destination = source.Destination;

			if (destination != null)
			{
				target.Destination = Destination.Create(remap
					? (PdfArray)new PdfPage.ResourceMapper(options).Remap((ContainerObject)destination.Items)
					: destination.Items.Map(new Func<IndirectObject, Operand>(options.MapObject)));
			}

			if (action != null)
			{
				target.SetRawAction(remap
					? new PdfPage.ResourceMapper(options).Remap((ContainerObject)(PdfDictionary)action).CloneObject(false)
					: ((PdfDictionary)action).Map(new Func<IndirectObject, Operand>(options.MapObject)));

				// After the action is set, each go-to-page-view action reachable from target has
				// its destination re-parsed against the source document. It then gets the same
				// mapping as the link's own destination.
				using (var actions = target.GetActions().Enumerate())
				{
					while (actions.MoveNext())
					{
						PdfObjectWrapper current = actions.Current;

						if (current.CreateEntry() == ActionType.GoToPageView)
						{
							var goToAction = (GoToPageViewAction)current;
							Operand rawTarget = goToAction.GetDestinationObject();

							if (rawTarget != null)
							{
								destination = Destination.Parse(rawTarget, options.GetSourceDocument());

								// If parsing yields null, that action keeps the destination it had
								// after copying.
								if (destination != null)
								{
									goToAction.Destination = Destination.Create(remap
										? (PdfArray)new PdfPage.ResourceMapper(options).Remap((ContainerObject)destination.Items)
										: destination.Items.Map(new Func<IndirectObject, Operand>(options.MapObject)));
								}
							}
						}
					}
				}
			}
		}
	}
}
