#pragma warning disable CS0108
#nullable enable

/// <summary>
/// The overload is chosen from the argument's static type, so a caller must hold the concrete slide
/// type to reach the matching Visit.
/// </summary>
internal interface SlideTraversalBase {
void Visit(GemBox.Presentation.MasterSlide p0);
void Visit(GemBox.Presentation.LayoutSlide p0);
void Visit(GemBox.Presentation.Slide p0);
void Visit(GemBox.Presentation.MasterNotesSlide p0);
void Visit(GemBox.Presentation.NotesSlide p0);
}
