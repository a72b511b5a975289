/*
 * Applies one action to the items of the first slide, layout or master slide that the traversal
 * reaches, and calls SetSource(null) on every later one reached by the same visitor. Visit creates
 * a fresh visitor on each call, so the visited flag starts false every time.
 */
using System;

internal class SlideVisitor : SlideTraversalVisitor
{
	private readonly Action<SlideAction> action;
	private Boolean visited;

	private SlideVisitor(Action<SlideAction> action) {
		this.action = action;
	}

	protected override Boolean ShouldVisit(GemBox.Presentation.Slide slide) {
		ObservableBase<SlideAction> observable = AsObservable(slide);

		if (visited) {
			observable.SetSource(null);
		}
		else {
			observable.GetItems().Apply(action);
			visited = true;
		}

		// Regular slides return false, while layout and master slides return true; the base
		// traversal decides what that value means.
		return false;
	}

	protected override bool ShouldVisit(GemBox.Presentation.LayoutSlide slide) {
		ObservableBase<SlideAction> observable = AsObservable(slide);

		if (visited) {
			observable.SetSource(null);
		}
		else {
			observable.GetItems().Apply(action);
			visited = true;
		}

		return true;
	}

	protected override bool ShouldVisit(GemBox.Presentation.MasterSlide slide) {
		ObservableBase<SlideAction> observable = AsObservable(slide);

		if (visited) {
			observable.SetSource(null);
		}
		else {
			observable.GetItems().Apply(action);
			visited = true;
		}

		return true;
	}

	protected override bool ShouldVisit(GemBox.Presentation.NotesSlide slide) {
		// Notes and notes-master slides throw NotSupportedException if the traversal reaches them.
		throw new NotSupportedException();
	}

	protected override bool ShouldVisit(GemBox.Presentation.MasterNotesSlide slide) {
		throw new NotSupportedException();
	}

	public static void Visit(GemBox.Presentation.SlideObject slideObject, Action<SlideAction> action) {
		SlideVisitor visitor = new SlideVisitor(action);
		slideObject.Accept(visitor);
	}

	private static ObservableBase<SlideAction> AsObservable<U>(U item) where U : ObservableBase<SlideAction>
	{
		return item;
	}
}
