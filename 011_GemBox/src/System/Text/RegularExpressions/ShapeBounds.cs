internal interface ShapeBounds : FillFormatHandle<GemBox.Presentation.ActionData>, IFormatSource<GemBox.Presentation.ActionData>
{
    new GemBox.Presentation.PresentationDocument GetPresentation();
    new void SetActionType(GemBox.Presentation.ActionType p0);
}
