using GemBox.Document.Tracking;
using System;
using System.Diagnostics;

namespace GemBox.Document.Drawing
{
	/// <summary>
	/// Represents an element that can be part of a group which is used
	/// for creating complex drawings.
	/// </summary>
	public abstract partial class DrawingElement : Inline, IDrawingFormattable
	{
		#region Constructor

		internal DrawingElement(DocumentModel document) : base(document)
		{
			// Every element starts with its own character format from the document's default
			// template, so the field is never null after construction.
			this.characterFormat = document.GetDefaultTemplate().CreateCharacterFormat();
		}

		internal DrawingElement(DocumentModel document, Layout layout) : this(document)
		{
			// A null layout is rejected after the chained constructor has already created the
			// character format.
			if (layout == null) throw new ArgumentNullException(nameof(layout));
			this.layout = layout;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the layout of this <see cref="DrawingElement"/>.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">Value cannot be <c>null</c>.</exception>
		public Layout Layout
		{
			get { return this.layout; }
			set
			{
				Guard.AssertNotNull(value, nameof(value));
				this.layout = value;
			}
		}

		CharacterFormat2 IFormatHolder<CharacterFormat2>.GetFormat()
		{
			return this.characterFormat;
		}

		void IFormatHolder<CharacterFormat2>.SetFormat(CharacterFormat2 value)
		{
			// A null value is never stored; it resets to a fresh default-template format.
			this.characterFormat = value ?? this.Document.GetDefaultTemplate().CreateCharacterFormat();
		}

		IFormatProvider<CharacterFormat2> IFormatHolder<CharacterFormat2>.GetReadOnlyFormat()
		{
			// The read-only format always comes from the default template, not from this element's
			// own format.
			return this.Document.GetDefaultTemplate().CreateReadOnlyCharacterFormat();
		}

		bool IFormatSelector<CharacterFormat2>.TryGetFormat<U>(Func<CharacterFormat2, U> getProperty, out U result)
		{
			return FormatSelection<U>.TryGetValue<U>(this, getProperty, out result);
		}

		/// <summary>
		/// Gets or sets character formatting for this <see cref="DrawingElement"/>.
		/// </summary>
		/// <remarks>
		/// It determines appearance and other properties of drawing text.
		/// It is evaluated only if this <see cref="DrawingElement"/> contains some text, e.g. <see cref="Shape.Text"/>.
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">Value cannot be <c>null</c>.</exception>
		public CharacterFormat CharacterFormat
		{
			// Each get constructs a new CharacterFormat around this element, so two reads are
			// never the same instance.
			get { return new CharacterFormat(this); }
			set
			{
				// Unlike Layout, a null value does not throw here; it resets formatting to the
				// default template.
				if (value == null)
					this.characterFormat = this.Document.GetDefaultTemplate().CreateCharacterFormat();
				else
					value.UpdateIfValueChanged(this, ref this.characterFormat);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal CharacterFormatRevision FormatRevision
		{
			get
			{
				if (this.CharacterFormat.Revision == null)
					return null;

				return new CharacterFormatRevision(this, this.CharacterFormat.Revision);
			}
			set
			{
				if (value == null)
				{
					this.CharacterFormat.Revision = null;
					return;
				}

				// Prevent assign invalid revision.
				if (value.RevisionType != RevisionType.FormatChange)
					throw new InvalidOperationException("Revision type is invalid: " + value.RevisionType.ToString());

				// Only format-change revisions reach this point; they are stored as the character
				// format's revision.
				this.CharacterFormat.Revision = value.GetCharacterFormatPropertiesChange();
			}
		}

		#endregion

		#region Internal methods

		internal Size GetSize()
		{
			return GetSizeForSection(GetSection());
		}

		/// <summary>
		/// A non-floating layout always reports its stored size; a floating one may derive its size
		/// from the section's page setup.
		/// </summary>
		internal Size GetSizeForSection(Section section)
		{
			if (this.Layout.GetFloatingLayout() == null)
				return this.Layout.Size;

			PageSetup pageSetup = section.PageSetup;
			return new Size(GetFloatingWidth(pageSetup), GetFloatingHeight(pageSetup));
		}

		private double GetFloatingWidth(PageSetup pageSetup)
		{
			HorizontalPosition horizonalPosition = this.Layout.GetFloatingLayout().GetHorizontalPosition();
			// A positive position value scales the reference width; zero or negative keeps the
			// layout width. Example: Margin anchor, page 612 with 72 margins gives 468, and value
			// 0.5 gives 234.
			if (horizonalPosition.Value > 0)
			{
				double relativeWidth;
				switch (horizonalPosition.RelativeTo)
				{
					case HorizontalPositionAnchor.Page:
						relativeWidth = pageSetup.PageWidth;
						break;

					case HorizontalPositionAnchor.LeftMargin:
						relativeWidth = pageSetup.PageMargins.Left;
						break;

					case HorizontalPositionAnchor.RightMargin:
						relativeWidth = pageSetup.PageMargins.Right;
						break;

					case HorizontalPositionAnchor.Margin:
						relativeWidth = pageSetup.PageWidth - (pageSetup.PageMargins.Left + pageSetup.PageMargins.Right);
						break;

					// Anchors with no reference width fall back to the layout width.
					default:
						return this.Layout.Size.Width;
				}

				return relativeWidth * horizonalPosition.Value;
			}

			return this.Layout.Size.Width;
		}

		private double GetFloatingHeight(PageSetup pageSetup)
		{
			VerticalPosition verticalPosition = this.Layout.GetFloatingLayout().GetVerticalPosition();
			// Page, TopMargin, BottomMargin and Margin are scaled here. Example: page height 792 and
			// value 0.25 give 198.
			if (verticalPosition.Value > 0)
			{
				double relativeHeight;
				switch (verticalPosition.RelativeTo)
				{
					case VerticalPositionAnchor.Page:
						relativeHeight = pageSetup.PageHeight;
						break;

					case VerticalPositionAnchor.TopMargin:
						relativeHeight = pageSetup.PageMargins.Top;
						break;

					case VerticalPositionAnchor.BottomMargin:
						relativeHeight = pageSetup.PageMargins.Bottom;
						break;

					case VerticalPositionAnchor.Margin:
						relativeHeight = pageSetup.PageHeight - (pageSetup.PageMargins.Top + pageSetup.PageMargins.Bottom);
						break;

					default:
						return this.Layout.Size.Height;
				}
				return relativeHeight * verticalPosition.Value;
			}

			return this.Layout.Size.Height;
		}

		#endregion

		/// <summary>
		/// Gets or sets the value whether this <see cref="DrawingElement"/> is hidden.
		/// </summary>
		public bool Hidden
		{
			get
			{
				// With no metadata, or only empty metadata, this returns false without allocating
				// any.
				if (!this.HasMetadata())
					return false;

				return this.Metadata.GetHidden();
			}
			set
			{
				// Setting always goes through Metadata, which creates the metadata object if
				// needed.
				this.Metadata.SetHidden(value);
			}
		}

		/// <summary>
		/// Gets the metadata of this <see cref="DrawingElement"/>.
		/// </summary>
		public DrawingMetadata Metadata
		{
			get
			{
				if (this.metadata == null)
					this.metadata = new DrawingMetadata();

				return this.metadata;
			}
		}

		internal void SetMetadata(DrawingMetadata metadata)
        {
			this.metadata = metadata;
        }

		internal bool HasMetadata()
		{
			// Empty metadata counts as absent.
			return this.metadata != null && !this.metadata.IsEmpty();
		}

		/// <summary>
		/// The base element has no padding; groups override this.
		/// </summary>
		internal virtual Padding GetPadding()
		{
			return Padding.None;
		}

		/// <summary>
		/// Creates a new <see cref="DrawingElement"/> instance that is a copy (clone) of this instance.
		/// </summary>
		/// <param name="cloneDescendants">A value indicating whether <see cref="OwnerContentElement"/> descendants should be cloned.
		/// In case of <see cref="DrawingElement"/> it has no effect.</param>
		/// <returns>A newly created <see cref="DrawingElement"/> that is a copy of this instance.</returns>
		public new DrawingElement Clone(bool cloneDescendants)
		{
			return (DrawingElement) base.Clone(cloneDescendants);
		}

		/// <summary>
		/// Calculates the format of this <see cref="DrawingElement"/>'s content.
		/// </summary>
		/// <returns>An instance of calculated <see cref="FormattedDrawingElement"/> format.</returns>
		public FormattedDrawingElement FormatDrawing()
		{
			return FormatDrawing(options: null);
		}

		/// <summary>
		/// Calculates the format of this <see cref="DrawingElement"/>'s content.
		/// </summary>
		/// <param name="options">Paginator options that are used for calculation.</param>
		/// <returns>An instance of calculated <see cref="FormattedDrawingElement"/> format.</returns>
		public FormattedDrawingElement FormatDrawing(PaginatorOptions options)
		{
			// Formats at the layout's current size, in points.
			return FormatDrawing(this.Layout.Size.Width, this.Layout.Size.Height, LengthUnit.Point, options);
		}

		/// <summary>
		/// Calculates the format of this <see cref="DrawingElement"/>'s content.
		/// </summary>
		/// <param name="width">Width of the drawing.</param>
		/// <param name="height">Height of the drawing.</param>
		/// <param name="unit">Specifies a unit of measurement that is used for calculation.</param>
		/// <returns>An instance of calculated <see cref="FormattedDrawingElement"/> format.</returns>
		public FormattedDrawingElement FormatDrawing(double width, double height, LengthUnit unit)
		{
			return FormatDrawing(width, height, unit, null);
		}

		IFormattedDrawing IDrawingFormattable.Format()
		{
			return FormatDrawing();
		}
	}
}
