/*
 * A layout element that creates a content collection as its child element at construction and
 * exposes a settable text style.
 */
namespace External.Rendering.DocumentObjectModel {

	sealed partial class FormattedText : LayoutElement, ElementGroup {

		public FormattedText() : base() {
			Elements = new ContentCollection(this);

			AddChild(Elements);
		}

		public TextStyle Font {
			get => this.font;
			set => this.font = value;
		}
	}
}
