internal sealed partial class ElementFinder<T0> : bcn<T0> {
	/// <summary>
	/// includeNotes decides whether VisitNote goes on to vox or returns false at once.
	/// </summary>
	public ElementFinder(global::System.Func<fry, T0> selector, bool includeNotes) : base(selector) {
		aqnr = includeNotes;
	}

	/// <summary>
	/// Each Visit override follows the same pattern. It first sets voo to the element, then returns
	/// vox of the voy result for that element. VisitNote and VisitTextBox add their own checks to
	/// this.
	/// </summary>
	protected override global::System.Boolean VisitField(GemBox.Document.Field field) {
		voo = field;
		return vox(bcn<T0>.voy<GemBox.Document.Field>(field).__n463536237f6555a22f66aed9());
	}

	protected override global::System.Boolean VisitRun(GemBox.Document.Run run) {
		voo = run;
		return vox(bcn<T0>.voy<GemBox.Document.Run>(run).__n463536237f6555a22f66aed9());
	}

	protected override global::System.Boolean VisitSpecialCharacter(GemBox.Document.SpecialCharacter character) {
		voo = character;
		return vox(bcn<T0>.voy<GemBox.Document.SpecialCharacter>(character).__n463536237f6555a22f66aed9());
	}

	protected override global::System.Boolean VisitAlignmentTab(GemBox.Document.AlignmentTab tab) {
		voo = tab;
		return vox(bcn<T0>.voy<GemBox.Document.AlignmentTab>(tab).__n463536237f6555a22f66aed9());
	}

	protected override global::System.Boolean VisitNote(GemBox.Document.Note note) {
		voo = note;
		// voo is already set to the note at this point, so even a skipped note ends up as the last
		// element recorded.
		if (!aqnr) {
			return false;
		}

		return vox(bcn<T0>.voy<GemBox.Document.Note>(note).__n463536237f6555a22f66aed9());
	}

	protected override global::System.Boolean VisitPicture(GemBox.Document.Picture picture) {
		voo = picture;
		return vox(bcn<T0>.voy<GemBox.Document.Picture>(picture).__n463536237f6555a22f66aed9());
	}

	protected override global::System.Boolean VisitTextBox(GemBox.Document.TextBox textBox) {
		// Once an earlier visit has recorded an element in voo, a later text box is not recorded.
		// Instead vox gets bjib(), its result is dropped, and false is returned.
		if (voo != null) {
			vox(textBox.bjib());
			return false;
		}

		voo = textBox;
		return vox(bcn<T0>.voy<GemBox.Document.TextBox>(textBox).__n463536237f6555a22f66aed9());
	}

	protected override global::System.Boolean VisitChart(GemBox.Document.Chart chart) {
		voo = chart;
		return vox(bcn<T0>.voy<GemBox.Document.Chart>(chart).__n463536237f6555a22f66aed9());
	}

	protected override global::System.Boolean VisitShape(GemBox.Document.Drawing.Shape shape) {
		voo = shape;
		return vox(bcn<T0>.voy<GemBox.Document.Drawing.Shape>(shape).__n463536237f6555a22f66aed9());
	}

	protected override global::System.Boolean VisitPreservedDrawingElement(GemBox.Document.Drawing.PreservedDrawingElement drawingElement) {
		voo = drawingElement;
		return vox(bcn<T0>.voy<GemBox.Document.Drawing.PreservedDrawingElement>(drawingElement).__n463536237f6555a22f66aed9());
	}

	protected override global::System.Boolean VisitPreservedInline(GemBox.Document.PreservedInline preservedInline) {
		voo = preservedInline;
		return vox(bcn<T0>.voy<GemBox.Document.PreservedInline>(preservedInline).__n463536237f6555a22f66aed9());
	}

	/// <summary>
	/// Builds a one-off finder, lets the element accept it, and reads the outcome back. Notes are
	/// included only when the element passed in is itself a note, so a non-note element makes every
	/// VisitNote return false.
	/// </summary>
	public static global::System.Boolean TryVisitElement<U>(GemBox.Document.Element element, global::System.Func<fry, U> selector, out U result) {
		ElementFinder<U> finder = new ElementFinder<U>(selector, ((GemBox.Document.Element) element).ElementType == GemBox.Document.ElementType.Note);
		((GemBox.Document.Element) element).__n341892fd71f3fbf73942a709(finder);
		// Both values are read only after the element has taken the finder, so they reflect
		// everything the visit recorded.
		result = finder.vos();
		return finder.vou();
	}
}
