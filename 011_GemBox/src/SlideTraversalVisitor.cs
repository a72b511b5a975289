/*
 * Walks a presentation's slide tree top-down, letting the subclass decide through ShouldVisit
 * whether to enter each node. Masters descend into their layouts, layouts into slides whose
 * ParentTemplate is that layout, and master notes into each slide's notes. Slides and notes slides
 * are leaves, reached only for their ShouldVisit call.
 */
using GemBox.Presentation;

/// <summary>
/// Contains methods that may be used for traversing the internal structure of a compatible package.
/// </summary>
internal abstract class SlideTraversalVisitor : SlideTraversalBase
{
	protected abstract bool ShouldVisit(MasterSlide element);
	protected abstract bool ShouldVisit(LayoutSlide element);
	protected abstract bool ShouldVisit(Slide element);
	protected abstract bool ShouldVisit(MasterNotesSlide element);
	protected abstract bool ShouldVisit(NotesSlide element);

	public void Visit(Slide element) => this.ShouldVisit(element);

	public void Visit(LayoutSlide element)
	{
		if ( this.ShouldVisit(element) )
		{
			var parent = element.GetLifetimeScope().Package;

			foreach ( var child in parent.Slides )
			{

				if ( child.ParentTemplate == element )
					child.Accept(this);
			}
		}
	}
	public void Visit(MasterSlide element)
	{
		if ( this.ShouldVisit(element) )
		{
			foreach ( var child in element.LayoutSlides )
				child.Accept(this);
		}
	}
	public void Visit(MasterNotesSlide element)
	{
		if ( this.ShouldVisit(element) )
		{
			foreach ( var child in element.Presentation.Slides )
				child.Notes?.Accept(this);
		}
	}
	public void Visit(NotesSlide element) => this.ShouldVisit(element);
}
