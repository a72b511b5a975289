/*
 * Copies the Dest and A entries of a destination-or-actions holder from a source object onto its
 * clone. With no clone context, the clone is in the same document, so existing objects are reused:
 * arrays and the action dictionary are only wrapped with AsSettable. With a context, the
 * destination array and action dictionary are cloned, through a page clone context or through
 * context.GetOrClone. Then every go-to-page-view action on the clone that names its destination is
 * resolved against the source document, and the name is replaced by a cloned explicit destination
 * array.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf;

internal static class PdfDestinationOrActionsProviderExtensions
{
    public static void CloneDestinationOrActions(this IPdfDestinationOrActionsProvider clone, IPdfDestinationOrActionsProvider source, PdfCloneContext context, bool usePageCloneContext = false)
    {
        // Initialize A entry if it is present.
        PdfBasicObject aEntryBasicValue = source.AEntry;

        // Same document.
        if (context == null)
        {
            // Initialize Dest entry if it is present.
            {
                // Dest may be an array, a name or a string; only an array is wrapped, while a name
                // or string is shared as it is.
                PdfBasicObject basicValue = source.DestEntry;
                if (basicValue != null)
                    clone.DestEntry = (basicValue.ObjectType == PdfBasicObjectType.Array) ? ((PdfArray) basicValue).AsSettable(canClearAll: true) : basicValue;
            }

            // Initialize A entry if it is present.
            if (aEntryBasicValue != null)
                clone.AEntry = ((PdfDictionary) aEntryBasicValue).AsSettable(canClearAll: true);
            // Returning here keeps the cross-document branch below, which dereferences the
            // context, from running with a null context.
            return;
        }

        // Initialize Dest entry if it is present.
        {
            var destination = source.Destination;
            if (destination != null)
            {
                // The destination array is cloned the same way, through a page clone context or
                // through the context, as the A dictionary below.
                clone.Destination = PdfDestination.FromArray(usePageCloneContext ? (PdfArray) new PdfPage.PdfPageCloneContext(context).GetOrClone(destination.array) : destination.array.Clone(context.GetOrClone));
            }
        }

        // Initialize A entry if it is present.
        if (aEntryBasicValue != null)
        {
            clone.AEntry = usePageCloneContext ? new PdfPage.PdfPageCloneContext(context).GetOrClone((PdfDictionary) aEntryBasicValue).AsSettable(canClearAll: false) : ((PdfDictionary) aEntryBasicValue).Clone(context.GetOrClone);

            // Actions is read from the clone, so it enumerates the actions of the dictionary just
            // assigned to AEntry.
            foreach (var action in clone.Actions)
            {
                if (action.ActionType != PdfActionType.GoToPageView)
                {
                    continue;
                }

                var goToPageViewAction = (PdfGoToPageViewAction) action;
                var destinationNameObject = goToPageViewAction.DestinationNameObject;

                if (destinationNameObject == null)
                {
                    continue;
                }

                // A name missing from the source document gives null here, and the action then
                // keeps its name.
                var destination = PdfDestination.FromNameOrString(destinationNameObject, context.SourceDocument);

                if (destination != null)
                {
                    goToPageViewAction.Destination = PdfDestination.FromArray(usePageCloneContext ? (PdfArray) new PdfPage.PdfPageCloneContext(context).GetOrClone(destination.array) : destination.array.Clone(context.GetOrClone));
                }
            }
        }
    }
}
