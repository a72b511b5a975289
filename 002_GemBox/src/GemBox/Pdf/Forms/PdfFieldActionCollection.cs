#pragma warning disable CA1034

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents the collection of actions which are stored in <see cref="PdfField"/>'s additional-actions dictionary.
	/// </summary>
	public sealed class PdfFieldActionCollection
		: Actions.PdfActionCollection
	{
		/// <summary>
		/// Each event collection is created on first access and then cached.
		/// </summary>
		private Actions.PdfActionCollection? mouseDownActions;

		private Actions.PdfActionCollection? mouseEnterActions;

		private Actions.PdfActionCollection? mouseExitActions;

		private Actions.PdfActionCollection? onFocusActions;

		private Actions.PdfActionCollection? onBlurActions;

		internal PdfFieldActionCollection(PdfField field) : base(field) { }

		/// <summary>
		/// Every event collection is bound to the owning field's own dictionary, not to the
		/// writable parent dictionary used for values.
		/// </summary>
		private GemBox.Pdf.Objects.PdfDictionary GetFieldDictionary() =>
			((PdfField)Owner).GetDictionary();

		/// <summary>
		/// Gets the collection of inner actions which are stored in this action collection's inner additional-actions dictionary.
		/// The <see cref="MouseDown"/> action is performed when the mouse button is pressed inside the annotation's active area.
		/// </summary>
		public Actions.PdfActionCollection MouseDown =>
			mouseDownActions ??= new(new PdfActionDictionary(GetFieldDictionary(), PdfActionDictionary.MouseDownKey));

		/// <summary>
		/// Gets the collection of inner actions which are stored in this action collection's inner additional-actions dictionary.
		/// The <see cref="MouseEnter"/> action is performed when the mouse enters the annotation's active area.
		/// </summary>
		public Actions.PdfActionCollection MouseEnter =>
			mouseEnterActions ??= new(new PdfActionDictionary(GetFieldDictionary(), PdfActionDictionary.MouseEnterKey));

		/// <summary>
		/// Gets the collection of inner actions which are stored in this action collection's inner additional-actions dictionary.
		/// The <see cref="MouseExit"/> action is performed when the mouse exits the annotation's active area.
		/// </summary>
		public Actions.PdfActionCollection MouseExit =>
			mouseExitActions ??= new(new PdfActionDictionary(GetFieldDictionary(), PdfActionDictionary.MouseExitKey));

		/// <summary>
		/// Gets the collection of inner actions which are stored in this action collection's additional-actions dictionary.
		/// The <see cref="OnFocus"/> action is performed when event listeners or other handlers cause focus to be applied to an annotation.
		/// </summary>
		public Actions.PdfActionCollection OnFocus =>
			onFocusActions ??= new(new PdfActionDictionary(GetFieldDictionary(), PdfActionDictionary.OnFocusKey));

		/// <summary>
		/// Gets the collection of inner actions which are stored in this action collection's additional-actions dictionary.
		/// The <see cref="OnBlur"/> action is performed when event listeners or other handlers cause focus to be removed from an annotation.
		/// </summary>
		public Actions.PdfActionCollection OnBlur =>
			onBlurActions ??= new(new PdfActionDictionary(GetFieldDictionary(), PdfActionDictionary.OnBlurKey));
	}
}
