using GemBox.Presentation;

/// <summary>
/// Represents a visitor of the slide kinds.
/// </summary>
internal interface ISlideVisitor
{
	/// <summary>
	/// There is one overload per slide kind, and the compiler picks one by the static type of the
	/// argument.
	/// </summary>
	void Visit(MasterSlide masterSlide);

	void Visit(LayoutSlide layoutSlide);

	void Visit(Slide slide);

	void Visit(MasterNotesSlide masterNotesSlide);

	void Visit(NotesSlide notesSlide);
}
