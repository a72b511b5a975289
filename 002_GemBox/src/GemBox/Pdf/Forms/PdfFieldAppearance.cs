using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Provides access to the appearance of a <see cref="PdfField"/>'s widget components.
	/// </summary>
	public abstract class PdfFieldAppearance :
		Annotations.PdfAppearance
	{
		/// <summary>
		/// Bound to the field's own dictionary, so appearance data stays per widget.
		/// </summary>
		private protected PdfFieldAppearance(PdfField field) : base(field.GetDictionary()) { }

		private protected virtual PdfField GetOwnerField() =>
			(PdfField)GetOwner();

		/// <summary>
		/// Gets or sets a value representing the number of degrees that the annotation is rotated counterclockwise relative
		/// to the page; represents the <c>R</c> attribute of the appearance characteristics.
		/// This value may be 0, 90, 180 or 270. In case of the invalid value, <c>0</c> is returned.
		/// </summary>
		/// <returns>
		/// The annotation's rotation value.
		///   -or-
		/// 0, if the rotation value is not valid or the <c>R</c> entry is missing.
		/// </returns>
		public int Orientation
		{
			get => GetOrientation();
			set => SetOrientation(value);
		}

		/// <summary>
		/// State name and rotation are read through the field's parent chain, so inherited values
		/// apply, but the setters write only to this widget's dictionary.
		/// </summary>
		internal sealed override PdfString? GetStateName() =>
			(PdfString?)GetOwnerField().FindEntry(StateNameKey);

		internal sealed override void SetStateName(PdfString? stateName) =>
			base.SetStateName(stateName);

		internal sealed override int? GetRotation() =>
			((PdfInteger?)GetOwnerField().FindEntry(RotationKey))?.Value;

		internal sealed override void SetRotation(int? rotation) =>
			base.SetRotation(rotation);
	}
}
