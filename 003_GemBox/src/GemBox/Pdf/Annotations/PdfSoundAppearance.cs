/*
 * Draws a sound annotation's icon appearance from its icon name, color and opacity, and keeps the
 * annotation rectangle sized to the chosen icon.
 */
using System.Diagnostics;
using GemBox.Pdf.Content;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfSoundAppearance : PdfAppearance
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfSoundAnnotation annotation;

		internal PdfSoundAppearance(PdfSoundAnnotation annotation)
			: base(annotation.Dictionary)
		{
			this.annotation = annotation;
		}

		public PdfSoundIcon Icon
		{
			get => annotation.Name;
			set
			{
				if (value != Icon)
				{
					annotation.Name = value;

					// Changing the icon resizes the rectangle to the icon's size while keeping its
					// top-left corner. For example, with top at 700 and an icon 20 high, bottom
					// becomes 680.
					var bounds = annotation.Bounds;
					var size = PdfAppearanceNames.GetSize(PdfAppearanceNames.ToName(value));
					annotation.Bounds = PdfRectangle.Create(bounds.Left, bounds.Top - size.Height, size);

					OnChanged();
				}
			}
		}

		public PdfColor? Color
		{
			get => ColorCore;
			set => ColorCore = value;
		}

		/// <summary>
		/// Sets stroke and fill opacity together, and the getter returns the stroke value.
		/// </summary>
		public double Opacity { get => StrokeOpacityCore; set { StrokeOpacityCore = value; FillOpacityCore = value; } }

		private protected override void UpdateCore()
		{
			var icon = Icon;
			var document = Document;

			// For an unknown icon, or without a document, the existing appearance is left
			// as it is.
			if (icon != PdfSoundIcon.Unknown && document != null)
			{
				Clear();

				var name = PdfAppearanceNames.ToName(icon);
				// Without a color, the icon is drawn white. An opacity other than 1 swaps in a
				// transparent version of the appearance.
				var color = Color ?? PdfColors.White;

				var mk = PdfAppearanceNames.GetAppearance(name, document, color, PdfAppearanceTrigger.Normal, true);

				var opacity = Opacity;
				if (opacity != 1)
				{
					mk = PdfAppearanceNames.ToTransparentAppearance(mk, opacity);
				}

				Set(mk);
			}
		}
	}
}
