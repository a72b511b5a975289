internal sealed partial class NotesSlideWriter : SlideWriterBase
{
	private readonly GemBox.Presentation.NotesSlide notesSlide;

	public NotesSlideWriter(PartContext context, PartReference part, GemBox.Presentation.NotesSlide notesSlide)
		: base(context, part)
	{
		this.notesSlide = notesSlide;
	}

	/// <summary>
	/// GetSlideObject and GetContent both return the notes slide passed to the constructor.
	/// </summary>
	private GemBox.Presentation.NotesSlide GetNotesSlide()
	{
		return this.notesSlide;
	}

	protected override GemBox.Presentation.SlideObject GetSlideObject()
	{
		return this.GetNotesSlide();
	}

	public override object GetContent()
	{
		return this.GetNotesSlide();
	}

	/// <summary>
	/// akvl always runs first. bzos runs only when vun returns true after that.
	/// </summary>
	protected override void WriteSlideNotes(RenderContext context)
	{
		this.akvl(context);

		if (this.vun())
			this.bzos();
	}
}
