/*
 * Host that supplies placeholder and default bounds and the document, and checks action types.
 */
using GemBox.Presentation;

internal interface IPresentationHost
{
    ShapeBounds GetPlaceholder();
    ShapeBounds GetDefaultBounds();
    GemBox.Presentation.PresentationDocument GetDocument();
    void VerifyActionType(ActionType actionType);
}
