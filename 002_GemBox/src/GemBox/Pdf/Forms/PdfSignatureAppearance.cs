using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>Represents a signature field appearance.</summary>
	public sealed class PdfSignatureAppearance : PdfFieldAppearance
	{
		/// <summary>
		/// The resource keys under which the layers are stored and drawn. _GetForm and
		/// _CreateLayers must use the same names.
		/// </summary>
		private static readonly PdfName _N;
		private static readonly PdfName _BG;
		private static readonly PdfName _n0;
		private static readonly PdfName _n1;
		private static readonly PdfName _n2;
		private static readonly PdfName _n4;

		private readonly PdfSignatureField _signatureField;

		private string _nameLabel;
		private string _name;
		private string _distinguishedNameLabel;
		private string _distinguishedName;
		private string _reasonLabel;
		private string _reason;
		private string _locationLabel;
		private string _location;
		private string _contactInfoLabel;
		private string _contactInfo;
		private string _dateLabel;
		private string _dateFormat;
		private string _componentVersionLabel;
		private DateTimeOffset? _date;
		private IFormatProvider _dateFormatProvider;
		private bool _includeComponentVersion;
		private bool _includeLabels;
		private bool _shrinkTextOnOverflow;
		private bool _iconScaleProportional;
		private double _lineHeight;
		private double _maxTextWidth;
		private double _textExtent;
		private PdfPoint _position;
		private PdfPoint _textBoundsAlignment;
		private PdfPoint _iconAlignment;
		private PdfTextPlacement _textPlacement;
		private PdfExternalObject _icon;
		private PdfScaleCondition _iconScaleCondition;
		private PdfForm _backgroundLayer;
		private PdfForm _signatureValidLayer;
		private PdfForm _signatureLayer;
		private PdfForm _signatureInvalidLayer;
		private PdfForm _validityTextLayer;
		private PdfMatrix _signatureValidLayerTransform;
		private PdfMatrix _signatureInvalidLayerTransform;
		private PdfMatrix _validityTextLayerTransform;
		/// <summary>
		/// Set each time the signature text is built; it tells ApplySigningDate whether a date is
		/// visible.
		/// </summary>
		private bool _hasDateLine;

		internal PdfSignatureAppearance(PdfSignatureField field)
			: base(field)
		{
			_signatureField = field;
			ResetProperties();
		}

		static PdfSignatureAppearance()
		{
			_N = PdfName.Create("N");
			_BG = PdfName.Create("BG");
			_n0 = PdfName.Create("n0");
			_n1 = PdfName.Create("n1");
			_n2 = PdfName.Create("n2");
			_n4 = PdfName.Create("n4");
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private protected override PdfField SignatureField
		{
			get { return _signatureField; }
		}

		/// <summary>
		/// Gets or sets a text that represents a name label of a signature.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of the name label.</para>
		/// </remarks>
		public string NameLabel
		{
			get { return _nameLabel; }
			set
			{
				if (NameLabel != value)
					InvalidateAppearance();

				_nameLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets a text that represents a name of the signer or <b>null</b> when not explicitly defined.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of a name.</para>
		/// </remarks>
		public string Name
		{
			// The getter falls back to the signature value. Because the setter compares against
			// this getter, setting the same text as the fallback does not invalidate, yet it still
			// pins the value.
			get { return _name ?? _signatureField.Value?.Name; }
			set
			{
				if (Name != value)
					InvalidateAppearance();

				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets a text that represents a distinguished name label of a signature.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of the distinguished name label.</para>
		/// </remarks>
		public string DistinguishedNameLabel
		{
			get { return _distinguishedNameLabel; }
			set
			{
				if (DistinguishedNameLabel != value)
					InvalidateAppearance();

				_distinguishedNameLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets a text that represents a distinguished name or <b>null</b> when not explicitly defined.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of a distinguished name.</para>
		/// </remarks>
		public string DistinguishedName
		{
			get { return _distinguishedName; }
			set
			{
				if (DistinguishedName != value)
					InvalidateAppearance();

				_distinguishedName = value;
			}
		}

		/// <summary>
		/// Gets or sets a text that represents a signing reason label of a signature.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of the reason label.</para>
		/// </remarks>
		public string ReasonLabel
		{
			get { return _reasonLabel; }
			set
			{
				if (ReasonLabel != value)
					InvalidateAppearance();

				_reasonLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets a text that represents a signing reason or <b>null</b> when not explicitly defined.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of a signing reason.</para>
		/// </remarks>
		public string Reason
		{
			get { return _reason ?? _signatureField.Value?.Reason; }
			set
			{
				if (Reason != value)
					InvalidateAppearance();

				_reason = value;
			}
		}

		/// <summary>
		/// Gets or sets a text that represents a signing location label of a signature.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of the location label.</para>
		/// </remarks>
		public string LocationLabel
		{
			get { return _locationLabel; }
			set
			{
				if (LocationLabel != value)
					InvalidateAppearance();

				_locationLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets a text that represents a signing location or <b>null</b> when not explicitly defined.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of a signing location.</para>
		/// </remarks>
		public string Location
		{
			get { return _location ?? _signatureField.Value?.Location; }
			set
			{
				if (Location != value)
					InvalidateAppearance();

				_location = value;
			}
		}

		/// <summary>
		/// Gets or sets a text that represents a contact info label of a signature.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of the contact info label.</para>
		/// </remarks>
		public string ContactInfoLabel
		{
			get { return _contactInfoLabel; }
			set
			{
				if (ContactInfoLabel != value)
					InvalidateAppearance();

				_contactInfoLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets a text that represents a contact info or <b>null</b> when not explicitly defined.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of a contact info.</para>
		/// </remarks>
		public string ContactInfo
		{
			get { return _contactInfo ?? _signatureField.Value?.ContactInfo; }
			set
			{
				if (ContactInfo != value)
					InvalidateAppearance();

				_contactInfo = value;
			}
		}

		/// <summary>
		/// Gets or sets a text that represents a date label of a signature.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of the date label.</para>
		/// </remarks>
		public string DateLabel
		{
			get { return _dateLabel; }
			set
			{
				if (DateLabel != value)
					InvalidateAppearance();

				_dateLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets the signing date and time or <b>null</b> when not explicitly defined.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of a signing date.</para>
		/// </remarks>
		public DateTimeOffset? Date
		{
			get { return _date ?? _signatureField.Value?.Date; }
			set
			{
				if (Date != value)
					InvalidateAppearance();

				_date = value;
			}
		}

		/// <summary>
		/// Gets or sets the format that is used when including a signing <see cref="Date"/> in appearance.
		/// </summary>
		/// <remarks>
		/// <para>
		/// For more information about <see cref="DateFormat"/> property values visit
		/// <a href="https://docs.microsoft.com/en-us/dotnet/standard/base-types/standard-date-and-time-format-strings">MSDN Library</a>.
		/// </para>
		/// </remarks>
		/// <seealso cref="PdfSignature.Date"/>
		public string DateFormat
		{
			get { return _dateFormat; }
			set
			{
				if (DateFormat != value)
					InvalidateAppearance();

				_dateFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="IFormatProvider"/> object that supplies culture-specific formatting information
		/// when including a signing <see cref="Date"/> in appearance.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to indicate that the global <see cref="CultureInfo.CurrentCulture"/> should be used.</para>
		/// </remarks>
		public IFormatProvider DateFormatProvider
		{
			get { return _dateFormatProvider; }
			set
			{
				if (DateFormatProvider != value)
					InvalidateAppearance();

				_dateFormatProvider = value;
			}
		}

		internal bool HasDate()
		{
			return _date != null;
		}

		internal bool HasDateLine()
		{
			return _hasDateLine;
		}

		private void SetHasDateLine(bool flag)
		{
			_hasDateLine = flag;
		}

		/// <summary>
		/// Gets or sets a text label that represents the component version of a signature.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to prevent the inclusion of the component version label.</para>
		/// </remarks>
		public string ComponentVersionLabel
		{
			get { return _componentVersionLabel ?? "GemBox.Pdf.NET - "; }
			set
			{
				if (ComponentVersionLabel != value)
					InvalidateAppearance();

				_componentVersionLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies whether to include a component version in appearance.
		/// </summary>
		/// <remarks>
		/// <para>Component version is read from the <see cref="PdfSigner.ApplicationName"/> and <see cref="PdfSigner.ApplicationVersion"/> properties.</para>
		/// </remarks>
		public bool IncludeComponentVersion
		{
			get { return _includeComponentVersion; }
			set
			{
				if (IncludeComponentVersion != value)
					InvalidateAppearance();

				_includeComponentVersion = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies whether to include labels (like name label, date label, etc.) in appearance.
		/// </summary>
		public bool IncludeLabels
		{
			get { return _includeLabels; }
			set
			{
				if (IncludeLabels != value)
					InvalidateAppearance();

				_includeLabels = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether the text should be shrunk when it overflows available space.
		/// </summary>
		public bool ShrinkTextOnOverflow
		{
			get { return _shrinkTextOnOverflow; }
			set
			{
				if (ShrinkTextOnOverflow != value)
					InvalidateAppearance();

				_shrinkTextOnOverflow = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines the total leading amount in units,
		/// i.e. distance between rows of text calculated from the font line spacing multiplied by a leading.
		/// </summary>
		public double LineHeight
		{
			get { return _lineHeight; }
			set
			{
				// A negative value is rejected before anything changes, so a failed set leaves
				// both the value and the appearance as they were.
				if (value < 0)
					throw new ArgumentOutOfRangeException("value", value, PdfResourceStrings.ValueCannotBeNegative);

				if (LineHeight != value)
					InvalidateAppearance();

				_lineHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines the optional maximum width of the text line.
		/// </summary>
		/// <remarks>
		/// <para>When word doesn't fit within given max width, it is fitted in the line partially.</para>
		/// </remarks>
		public double MaxTextWidth
		{
			get { return _maxTextWidth; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value", value, PdfResourceStrings.ValueCannotBeNegative);

				if (MaxTextWidth != value)
					InvalidateAppearance();

				_maxTextWidth = value;
			}
		}

		/// <summary>Gets or sets a reference point used when positioning textual and iconic content.</summary>
		/// <remarks>
		/// <para>The property indicates where the (0,0) point should be positioned inside the appearance bounds.</para>
		/// </remarks>
		public PdfPoint Position
		{
			get { return _position; }
			set
			{
				if (Position != value)
					InvalidateAppearance();

				_position = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the border drawn around the appearance, in points.
		/// </summary>
		/// <remarks>
		/// <para><b>Zero</b> can be used to disable drawing the border.</para>
		/// </remarks>
		/// <seealso cref="BackgroundColor"/>
		public double BorderWidth
		{
			get { return _GetBorderWidth(); }
			set { _SetBorderWidth(value); }
		}

		/// <summary>Gets or sets the border style used to draw the appearance border.</summary>
		public PdfBorderStyle BorderStyle
		{
			get { return _GetBorderStyle(); }
			set { _SetBorderStyle(value); }
		}

		/// <summary>
		/// Gets or sets the graphics state's dash phase and dash array that shall be used to draw the appearance border.
		/// </summary>
		/// <remarks>
		/// <para>The properties are relevant only when the <see cref="BorderStyle"/> is set to <see cref="PdfBorderStyle.Dashed"/>.</para>
		/// <para><b>Null</b> can be used to add a border without a dash or gap, i.e. a solid border.</para>
		/// </remarks>
		public PdfLineDashPattern BorderDashPattern
		{
			get { return _GetBorderDashPattern(); }
			set { _SetBorderDashPattern(value); }
		}

		/// <summary>
		/// Gets or sets the stroking color that shall be used to draw the appearance border.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to indicate that no border should be added.</para>
		/// </remarks>
		public PdfColor? BorderColor
		{
			get { return _GetBorderColor(); }
			set { _SetBorderColor(value); }
		}

		/// <summary>
		/// Gets or sets the color that is used to fill the annotation's background.
		/// </summary>
		/// <remarks>
		/// <para><b>Null</b> can be used to indicate that the background shouldn't be filled.</para>
		/// </remarks>
		/// <seealso cref="BorderWidth"/>
		public PdfColor? BackgroundColor
		{
			get { return _GetBackgroundColor(); }
			set { _SetBackgroundColor(value); }
		}

		/// <summary>Gets or sets the color of the text.</summary>
		public PdfColor FontColor
		{
			get { return _GetFontColor(); }
			set { _SetFontColor(value); }
		}

		/// <summary>Gets or sets the size of the font of the text.</summary>
		/// <remarks>
		/// <para>Zero indicates that the viewer chooses its own size.</para>
		/// </remarks>
		public double FontSize
		{
			get { return _GetFontSize(); }
			set { _SetFontSize(value); }
		}

		/// <summary>Gets or sets the font of the text.</summary>
		public PdfFontFace FontFace
		{
			get { return _GetFontFace(); }
			set { _SetFontFace(value); }
		}

		/// <summary>Gets or sets the font of the text.</summary>
		public PdfFont Font
		{
			get { return _GetFont(); }
			set { _SetFont(value); }
		}

		/// <summary>Gets or sets the font family of the font of the text.</summary>
		public PdfFontFamily FontFamily
		{
			get { return FontFace.Family; }
			// A null family is rejected here; the other font parts are replaced one at a time on a
			// copy of the current face.
			set { FontFace = FontFace.WithFamily(value ?? throw new ArgumentNullException(nameof(value))); }
		}

		/// <summary>Gets or sets the font style of the font of the text.</summary>
		public PdfFontStyle FontStyle
		{
			get { return FontFace.Style; }
			set { FontFace = FontFace.WithStyle(value); }
		}

		/// <summary>Gets or sets the font weight of the font of the text.</summary>
		public PdfFontWeight FontWeight
		{
			get { return FontFace.Weight; }
			set { FontFace = FontFace.WithWeight(value); }
		}

		/// <summary>Gets or sets the font stretch of the font of the text.</summary>
		public PdfFontStretch FontStretch
		{
			get { return FontFace.Stretch; }
			set { FontFace = FontFace.WithStretch(value); }
		}

		/// <summary>
		/// Gets or sets a value that indicates whether to keep this font only while drawing the text, i.e.
		/// subset of the font is included within the current content stream only, and hence excluded from the
		/// document <see cref="PdfDocument.Resources"/> or <see cref="PdfForm.Resources"/> dictionaries.
		/// </summary>
		public bool IsFontTransient
		{
			get { return _IsFontTransient(); }
			set { _SetIsFontTransient(value); }
		}

		/// <summary>Gets or sets the alignment of the text.</summary>
		public PdfTextAlignment TextAlignment
		{
			get { return _GetTextAlignment(); }
			set { _SetTextAlignment(value); }
		}

		/// <summary>Gets or sets the placement of the text relative to the icon when both elements are defined.</summary>
		public PdfTextPlacement TextPlacement
		{
			get { return _textPlacement; }
			set
			{
				if (TextPlacement != value)
					InvalidateAppearance();

				_textPlacement = value;
			}
		}

		/// <summary>
		/// Gets or sets the optional extent between the text and icon content when both elements are defined.
		/// </summary>
		/// <remarks>
		/// <para>Value of <c>0</c> indicates that the text completely overlaps the icon.</para>
		/// <para>Value of <c>1</c> indicates that text occupies the entire appearance, i.e. the icon is invisible.</para>
		/// </remarks>
		public double TextExtent
		{
			get { return _textExtent; }
			set
			{
				// The range check runs only when the value changes, so storing the current value
				// never throws. The valid range is 0 to 1 inclusive.
				if (TextExtent != value)
				{
					if (value < 0 || value > 1)
						throw new ArgumentOutOfRangeException(nameof(value), value, PdfFormatter.FormatPairValues(0, 1));

					InvalidateAppearance();
				}

				_textExtent = value;
			}
		}

		/// <summary>
		/// Gets or sets the optional bounds alignment of the text relative to its margin or icon content
		/// used when text extent is defined and text overflows its limited space.
		/// </summary>
		public PdfPoint TextBoundsAlignment
		{
			get { return _textBoundsAlignment; }
			set
			{
				if (TextBoundsAlignment != value)
				{
					// Both coordinates must be in the range 0 to 1, since they are fractions of
					// the available bounds.
					if (value.X < 0 || value.X > 1 || value.Y < 0 || value.Y > 1)
						throw new ArgumentOutOfRangeException(nameof(value), value, PdfFormatter.FormatPairValues(0, 1));

					InvalidateAppearance();
				}

				_textBoundsAlignment = value;
			}
		}

		/// <summary>Gets or sets a form XObject as an icon content for the appearance.</summary>
		public PdfExternalObject Icon
		{
			get { return _icon; }
			set
			{
				if (Icon != value)
					InvalidateAppearance();

				_icon = value;
			}
		}

		/// <summary>Gets or sets a value that indicates when to scale the icon to fit the appearance.</summary>
		public PdfScaleCondition IconScaleCondition
		{
			get { return _iconScaleCondition; }
			set
			{
				if (IconScaleCondition != value)
					InvalidateAppearance();

				_iconScaleCondition = value;
			}
		}

		/// <summary>Gets or sets a value indicating whether to scale the icon proportionally to fit the appearance.</summary>
		public bool IconScaleProportional
		{
			get { return _iconScaleProportional; }
			set
			{
				if (IconScaleProportional != value)
					InvalidateAppearance();

				_iconScaleProportional = value;
			}
		}

		/// <summary>Gets or sets the icon alignment from the left-bottom as <see cref="PdfPoint.Origin"/>
		/// to the right-top as <see cref="PdfPoint.Diagonal"/> coordinates within the appearance.</summary>
		public PdfPoint IconAlignment
		{
			get { return _iconAlignment; }
			set
			{
				if (IconAlignment != value)
				{
					if (value.X < 0 || value.X > 1 || value.Y < 0 || value.Y > 1)
						throw new ArgumentOutOfRangeException(nameof(value), value, PdfFormatter.FormatPairValues(0, 1));

					InvalidateAppearance();
				}

				_iconAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the signature background layer - a form that is drawn bellow any other signature appearance content.
		/// </summary>
		/// <remarks>
		/// <para>A value of <b>null</b> means that the default appearance content is used.</para>
		/// <para>A form defined using this property <b>must</b> have the exact same bounds as appearance, i.e. it is expected to be at (0, 0) coordinate with the width
		/// and height equal the appearance width and height.</para>
		/// <para>When null, the default background layer is: background color fill and borders, if defined; otherwise empty.</para>
		/// </remarks>
		public PdfForm BackgroundLayer
		{
			// An unset background returns the BG form currently stored in the appearance, which
			// may be null.
			get { return _backgroundLayer ?? _GetForm(_BG, out var _); }
			set
			{
				if (_backgroundLayer != value)
				{
					if (value != null)
					{
						var boundingBox = (PdfRect) value.BoundingBox;
						var appearanceBounds = (PdfRect) _GetAppearance().Bounds;

						// User layers must match the appearance exactly: origin at (0,0) and the
						// same width and height, compared with a small tolerance. A null value
						// skips the check and restores the generated layer.
						if (!DoubleComparison.Comparer2.Equals(boundingBox.Left, 0) || !DoubleComparison.Comparer2.Equals(boundingBox.Bottom, 0) ||
						    !DoubleComparison.Comparer2.Equals(boundingBox.Width, appearanceBounds.Width) || !DoubleComparison.Comparer2.Equals(boundingBox.Height, appearanceBounds.Height))
							throw new ArgumentException(PdfResourceStrings.SignatureAppearanceLayerBounds, nameof(value));
					}

					InvalidateAppearance();
				}

				_backgroundLayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the signature valid layer - a form that is drawn bellow a signature layer when a signature is considered valid.
		/// </summary>
		/// <remarks>
		/// <para>A value of <b>null</b> means that the default appearance content is used.</para>
		/// <para>When null, the default signature valid layer is empty.</para>
		/// </remarks>
		public PdfForm SignatureValidLayer
		{
			get { return _signatureValidLayer; }
			set
			{
				if (SignatureValidLayer != value)
					InvalidateAppearance();

				_signatureValidLayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the transform matrix for the signature valid layer.
		/// </summary>
		/// <remarks>
		/// <para>This property is only used when the signature valid layer is defined.</para>
		/// <para>The default value is <see cref="PdfMatrix.Identity"/>.</para>
		/// </remarks>
		public PdfMatrix SignatureValidLayerTransform
		{
			get { return _signatureValidLayerTransform; }
			set
			{
				if (_signatureValidLayerTransform != value)
					InvalidateAppearance();

				_signatureValidLayerTransform = value;
			}
		}

		/// <summary>
		/// Gets or sets the signature layer - a form that is drawn above the background and signature valid layers.
		/// </summary>
		/// <remarks>
		/// <para>A value of <b>null</b> means that the default appearance content is used.</para>
		/// <para>A form defined using this property <b>must</b> have the exact same bounds as appearance, i.e. it is expected to be at (0, 0) coordinate with the width
		/// and height equal the appearance width and height.</para>
		/// <para>When null, the default signature layer is: name label, name, distinguished name label, distinguished name, contact info label, contact info,
		/// reason label, reason, location label, location, date label, date and component version label (and version), when applicable;
		/// otherwise empty when there is no <see cref="PdfSigner"/>.</para>
		/// </remarks>
		public PdfForm SignatureLayer
		{
			// Returns the stored n2 form only when the field has a signature value; otherwise
			// null.
			get { return _signatureLayer ?? (_signatureField.Value == null ? null : _GetForm(_n2, out var _)); }
			set
			{
				if (_signatureLayer != value)
				{
					if (value != null)
					{
						var boundingBox = (PdfRect) value.BoundingBox;
						var appearanceBounds = (PdfRect) _GetAppearance().Bounds;

						if (!DoubleComparison.Comparer2.Equals(boundingBox.Left, 0) || !DoubleComparison.Comparer2.Equals(boundingBox.Bottom, 0) ||
						    !DoubleComparison.Comparer2.Equals(boundingBox.Width, appearanceBounds.Width) || !DoubleComparison.Comparer2.Equals(boundingBox.Height, appearanceBounds.Height))
							throw new ArgumentException(PdfResourceStrings.SignatureAppearanceLayerBounds, nameof(value));
					}

					InvalidateAppearance();
				}

				_signatureLayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the signature invalid layer - a form that is drawn above the signature layer when a signature is considered invalid.
		/// </summary>
		/// <remarks>
		/// <para>A value of <b>null</b> means that the default appearance content is used.</para>
		/// <para>When null, the default signature invalid layer is empty.</para>
		/// </remarks>
		public PdfForm SignatureInvalidLayer
		{
			get { return _signatureInvalidLayer; }
			set
			{
				if (SignatureInvalidLayer != value)
					InvalidateAppearance();

				_signatureInvalidLayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the transform matrix for the signature invalid layer.
		/// </summary>
		/// <remarks>
		/// <para>This property is only used when the signature invalid layer is defined.</para>
		/// <para>The default value is <see cref="PdfMatrix.Identity"/>.</para>
		/// </remarks>
		public PdfMatrix SignatureInvalidLayerTransform
		{
			get { return _signatureInvalidLayerTransform; }
			set
			{
				if (_signatureInvalidLayerTransform != value)
					InvalidateAppearance();

				_signatureInvalidLayerTransform = value;
			}
		}

		/// <summary>
		/// Gets or sets the validity text layer - a form that is drawn above all other signature appearance layers and contains the text that indicates the signature validity.
		/// </summary>
		/// <remarks>
		/// <para>A value of <b>null</b> means that the default appearance content is used.</para>
		/// <para>When null, the default validity text layer is empty.</para>
		/// </remarks>
		public PdfForm ValidityTextLayer
		{
			get { return _validityTextLayer; }
			set
			{
				if (ValidityTextLayer != value)
					InvalidateAppearance();

				_validityTextLayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the transform matrix for the validity text layer.
		/// </summary>
		/// <remarks>
		/// <para>This property is only used when the validity text layer is defined.</para>
		/// <para>The default value is <see cref="PdfMatrix.Identity"/>.</para>
		/// </remarks>
		public PdfMatrix ValidityTextLayerTransform
		{
			get { return _validityTextLayerTransform; }
			set
			{
				if (_validityTextLayerTransform != value)
					InvalidateAppearance();

				_validityTextLayerTransform = value;
			}
		}

		/// <summary>
		/// Updates the appearance using the specified signer.
		/// </summary>
		/// <param name="signer">The signer to use when updating the appearance, or <see langword="null"/> to update the appearance with the background layer only.</param>
		public void Update(PdfSigner signer)
		{
			_Update(signer);
		}

		/// <summary>
		/// The layers are built at the unrotated size; then the transform undoes the widget's
		/// orientation. For example, at 90 degrees a 200x50 widget gets a 50x200 form, so the text
		/// runs along the rotated box.
		/// </summary>
		private void _Update(PdfSigner signer)
		{
			_KeepContentIndirect();

			if (_CanUpdate())
			{
				var document = Document;
				var bounds = _GetAppearance().Bounds;
				var angle = PdfMatrix.NormalizeAngle(Orientation);
				var size = PdfSize.ScaleRotated(bounds.ToSize(), angle, 1);

				// With no signer, only the background is used: the user's layer if one is set,
				// otherwise a generated one.
				var appearance = signer == null
					? _backgroundLayer ?? _CreateBackgroundLayer(document, size)
					: _CreateAppearance(document, size, signer);

				appearance.Transform = PdfMatrix.CreateInverseRotatedPage(angle, bounds);
				Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.Default, appearance);
			}
		}

		private protected override void RefreshAppearance()
		{
			var form = _signatureField.Form;
			// A signer is passed only when this field is the one that the form is signing with;
			// any other field refreshes with the background only.
			_Update(form?.GetSignatureField() == _signatureField ? form.GetSignatureHandler() as PdfSigner : null);
		}

		/// <summary>
		/// Runs only if the last built text contained a date line. An explicitly set Date is
		/// replaced by the actual signing time, so the shown date matches the signature. In every
		/// case where a date would be shown, the appearance is invalidated so it is rebuilt.
		/// </summary>
		internal void ApplySigningDate(DateTimeOffset? date, DateTimeOffset signingTime)
		{
			if (_CanUpdate() && HasDateLine())
			{
				var finalDate = Date ?? date;

				if (finalDate != null)
				{
					// HasDate looks only at the explicit value, not at the field's fallback, so a
					// date taken from the signature value is left untouched.
					if (HasDate())
						Date = signingTime;

					InvalidateAppearance(true);
				}
			}
		}

		/// <summary>
		/// Finds a layer form by walking the normal appearance: the outer form's resources must
		/// hold the N form, whose resources must hold the named layer, and each form's content must
		/// also draw the next one. If any link is missing, it returns null and formContent stays
		/// null, so a resource entry that is never drawn does not count as a layer.
		/// </summary>
		private PdfForm _GetForm(PdfName name, out PdfFormContent formContent)
		{
			var state = new FormMatcher();
			formContent = null;

			var outerForm = Get(PdfAppearanceTrigger.Normal, PdfAppearanceState.Default);
			if (outerForm == null)
				return null;

			string _;
			state._interForm = outerForm.Resources?.GetDictionary()._Find(_N, 0, out _) as PdfForm;
			if (state._interForm == null)
				return null;

			state._innerForm = state._interForm.Resources?.GetDictionary()._Find(name, 0, out _) as PdfForm;
			if (state._innerForm == null)
				return null;

			// Content is created on demand when the outer form has none yet; only the outer form's
			// top-level elements are searched for the draw of the N form.
			var signatureFormContent = (PdfFormContent) (outerForm.Content ?? outerForm.CreateContent(_signatureField.Page, false)).Elements.All(false)
				.FirstOrDefault(state._IsRefToInterForm);
			if (signatureFormContent == null)
				return null;

			var formContent1 = (PdfFormContent) signatureFormContent.Content.Elements.All(false)
				.FirstOrDefault(state._IsRefToInnerForm);
			if (formContent1 == null)
				return null;

			formContent = formContent1;
			return state._innerForm;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			// Shows the content of the signature layer when the field is signed, otherwise the
			// background. It returns an empty string when that layer cannot be found.
			_GetForm(_signatureField.Value != null ? _n2 : _BG, out var formContent);
			if (formContent == null)
				return string.Empty;

			return formContent.Content.ToString();
		}

		/// <summary>
		/// These are the defaults. Null text values fall back to the signature value or signer at
		/// build time; Identity transforms mean the optional layers are drawn untransformed.
		/// </summary>
		private void ResetProperties()
		{
			_nameLabel = "Name:";
			_name = null;
			_distinguishedNameLabel = "DN:";
			_distinguishedName = null;
			_contactInfoLabel = "Contact Info:";
			_contactInfo = string.Empty;
			_reasonLabel = "Reason:";
			_reason = null;
			_locationLabel = "Location:";
			_location = null;
			_dateLabel = "Date:";
			_date = null;
			_dateFormat = null;
			_dateFormatProvider = null;
			_componentVersionLabel = null;
			_includeComponentVersion = false;
			_includeLabels = true;
			_lineHeight = 11.56;
			_position = new PdfPoint(1.66, 0);
			_textPlacement = PdfTextPlacement.TextOnly;
			_textExtent = 0.5;
			_textBoundsAlignment = new PdfPoint(0, 1);
			_icon = null;
			_iconScaleCondition = PdfScaleCondition.Always;
			_iconScaleProportional = true;
			_iconAlignment = PdfViewportSettings.DefaultAlignment;
			_signatureValidLayer = null;
			_signatureValidLayerTransform = PdfMatrix.Identity;
			_signatureInvalidLayer = null;
			_signatureInvalidLayerTransform = PdfMatrix.Identity;
			_validityTextLayer = null;
			_validityTextLayerTransform = PdfMatrix.Identity;
		}

		/// <summary>
		/// Line breaks are added by the caller. The label is put in front only when IncludeLabels is on and
		/// the label is non-empty; otherwise only the value is kept.
		/// </summary>
		private string _FormatLabel(string label, string content)
		{
			return (IncludeLabels && !string.IsNullOrEmpty(label)
				       ? label + content
				       : content);
		}

		private List<string> _GetLabelsAndValues(PdfSigner signer, out string dateLabelAndValue)
		{
			dateLabelAndValue = null;

			var list = new List<string>();

			// Each value falls back from the explicit property, then the field value, then the
			// signer. Values are trimmed, and empty or whitespace-only values are left out
			// together with their label.
			var str = (Name ?? signer?.Name)?.Trim();
			if (!string.IsNullOrEmpty(str))
				list.Add(_FormatLabel(NameLabel, str));

			str = (DistinguishedName ?? signer?.DistinguishedName)?.Trim();
			if (!string.IsNullOrEmpty(str))
				list.Add(_FormatLabel(DistinguishedNameLabel, str));

			// ContactInfo resets to an empty string rather than null. By default this stops both
			// fallbacks, so no contact line appears unless the property is set.
			str = (ContactInfo ?? signer?.ContactInfo)?.Trim();
			if (!string.IsNullOrEmpty(str))
				list.Add(_FormatLabel(ContactInfoLabel, str));

			str = (Reason ?? signer?.Reason)?.Trim();
			if (!string.IsNullOrEmpty(str))
				list.Add(_FormatLabel(ReasonLabel, str));

			str = (Location ?? signer?.Location)?.Trim();
			if (!string.IsNullOrEmpty(str))
				list.Add(_FormatLabel(LocationLabel, str));

			// An empty DateFormat turns the date line off. Null keeps the date, formatted with the
			// default format of DateTimeOffset.ToString.
			if (DateFormat == null || DateFormat.Length > 0)
			{
				var date = Date ?? signer?.Date;
				if (date != null)
				{
					// A null DateFormatProvider means the current culture is used for formatting.
					str = date.Value.ToString(DateFormat, DateFormatProvider);
					dateLabelAndValue = _FormatLabel(DateLabel, str);
					list.Add(dateLabelAndValue);
				}
			}

			if (IncludeComponentVersion)
			{
				// When no label was set, the label is the signer's application name, or the
				// fallback name, followed by a space. This label is built here and does not use
				// the getter's default text.
				var versionLabel = _componentVersionLabel ?? (signer?.ApplicationName ?? "GemBox.Pdf.NET") + " ";
				list.Add(_FormatLabel(versionLabel, signer?.ApplicationVersion ?? ComponentInfo.Version));
			}

			return list;
		}

		/// <summary>
		/// Wraps the layers in one more form under the N key. This outer form is the nesting that
		/// _GetForm expects when it reads layers back.
		/// </summary>
		private PdfForm _CreateAppearance(PdfDocument document, PdfSize size, PdfSigner signer)
		{
			PdfForm appearance;
			using (var editor = _CreateContentEditor(document, size, out appearance, out var resources))
				_SetContent(editor, resources, _N, _CreateLayers(document, size, signer));

			return appearance;
		}

		/// <summary>
		/// Builds the N form. Drawing order gives the stacking order, bottom to top: BG, n1
		/// (valid), n2 (signature), n4 (invalid), then n0 (validity text). Reordering these calls
		/// changes which layer covers which.
		/// </summary>
		private PdfForm _CreateLayers(PdfDocument document, PdfSize size, PdfSigner signer)
		{
			PdfForm appearance;
			using (var editor = _CreateContentEditor(document, size, out appearance, out var resources))
			{
				_SetContent(editor, resources, _BG, _backgroundLayer ?? _CreateBackgroundLayer(document, size));

				// Without a signature value only the background is drawn. This matches the
				// SignatureLayer getter, which also returns null in that case.
				if (_signatureField.Value != null)
				{
					// Optional layers are written only when set, so a missing n1, n4 or n0
					// resource means the layer is off. The default transform of each layer is
					// identity.
					if (_signatureValidLayer != null)
						_SetContent(editor, resources, _n1, _signatureValidLayer, _signatureValidLayerTransform);

					_SetContent(editor, resources, _n2, _signatureLayer ?? _CreateSignatureLayer(document, size, signer));

					if (_signatureInvalidLayer != null)
						_SetContent(editor, resources, _n4, _signatureInvalidLayer, _signatureInvalidLayerTransform);

					if (_validityTextLayer != null)
						_SetContent(editor, resources, _n0, _validityTextLayer, _validityTextLayerTransform);
				}
			}
			return appearance;
		}

		/// <summary>
		/// A drawn background is needed when there is a fill colour, or a border wider than zero
		/// that is visible. Inset and beveled styles draw their own shading, so they count even
		/// without a border colour. The border effect uses white as its base colour when no
		/// background colour is set.
		/// </summary>
		private PdfForm _CreateBackgroundLayer(PdfDocument document, PdfSize size)
		{
			var borderStyle = BorderStyle;
			var borderColor = BorderColor;

			if (BackgroundColor != null || (BorderWidth > 0 && (borderStyle == PdfBorderStyle.Inset || borderStyle == PdfBorderStyle.Beveled || borderColor != null)))
			{
				var form = new PdfForm(document, size);
				var content = form.Content;
				content.BeginEdit();
				PdfAppearance._DrawBackground(content, size, BackgroundColor, _GetBorderEffect(), false);
				PdfAppearance._DrawBorder(content, size, borderColor, BorderWidth, borderStyle, BorderDashPattern, _GetBorderEffectIntensity(), BackgroundColor ?? PdfColors.White, false);
				content.EndEdit(false, false);
				return form;
			}

			// Otherwise an almost empty form with only a Background marked-content section is
			// produced, so the BG slot always exists.
			PdfForm appearance;
			using (var editor = _CreateContentEditor(document, size, out appearance, out _))
				editor.BeginMarkedContent("Background");
			
			return appearance;
		}

		private PdfForm _CreateSignatureLayer(PdfDocument document, PdfSize size, PdfSigner signer)
		{
			var icon = Icon;
			var form = new PdfForm(document, size);
			var content = form.Content;
			content.BeginEdit();

			var textPlacement = TextPlacement;
			// IconOnly skips building text altogether. In other cases the placement is resolved
			// against what exists: missing text or a missing icon changes the placement.
			var signatureFormattedText = textPlacement == PdfTextPlacement.IconOnly ? null : _CreateFormattedText(signer);
			
			try
			{
				textPlacement = PdfAppearance._ResolveTextPlacement(textPlacement, signatureFormattedText, icon);
				
				// The left and bottom margins come from Position, so the default (1.66, 0) gives a
				// small left inset. TextExtent is NaN without an icon, because then the text has
				// no icon to share the space with.
				PdfAppearance._DrawTextAndIcon(
					content, size, signatureFormattedText, icon,
					textPlacement, icon == null ? double.NaN : TextExtent,
					_GetFont(false), false, new EdgeThickness(_position.X, _position.Y, 0, 0),
					FontSize == 0
						? PdfScaleCondition.Always
						: ShrinkTextOnOverflow
							? PdfScaleCondition.IfBigger
							: PdfScaleCondition.Never,
					true, TextBoundsAlignment, TextBoundsAlignment, default(PdfPoint), default(EdgeThickness),
					IconScaleCondition, IconScaleProportional, IconAlignment, IconAlignment, default(PdfPoint));
			}
			finally
			{
				(signatureFormattedText as IDisposable)?.Dispose();
			}

			content.EndEdit(false, false);
			return form;
		}

		/// <summary>
		/// Returns null when there is nothing to show, so the caller can fall back to the icon
		/// alone. The date-line flag is recorded here for ApplySigningDate.
		/// </summary>
		private PdfFormattedText _CreateFormattedText(PdfSigner signer)
		{
			var labelsAndValues = _GetLabelsAndValues(signer, out var dateLabelAndValue);
			if (labelsAndValues.Count == 0)
				return null;

			SetHasDateLine(dateLabelAndValue != null);

			var text = new PdfFormattedText();
			_GetWidget().FillDefaultMarkupTextProperties(text);
			text.LineHeight = LineHeight;
			text.MaxTextWidth = MaxTextWidth;
			text.TextAlignment = TextAlignment;

			// All entries except the last are appended as lines; the last uses Append, so the text
			// does not end with an empty line.
			for (int i = 0; i < labelsAndValues.Count - 1; i++)
				text.AppendLine(labelsAndValues[i]);

			text.Append(labelsAndValues[labelsAndValues.Count - 1]);

			return text;
		}

		private static ContentWriter _CreateContentEditor(PdfDocument document, PdfSize size, out PdfForm appearance, out PdfContentValue resources)
		{
			appearance = new PdfForm(document, size);
			resources = appearance.Resources;
			return PdfStreamExtensions.CreateWriter(appearance, null);
		}

		/// <summary>
		/// Each layer is drawn between a save and a restore of the graphics state, so its transform
		/// cannot leak into the layers drawn after it. The form is stored in the resources under
		/// the key before it is drawn, because later lookups by _GetForm match by that key.
		/// </summary>
		private static void _SetContent(ContentWriter editor, PdfContentValue resources, PdfName key, PdfForm form, PdfMatrix transform = default)
		{
			editor.SaveGraphicsState();

			// An identity transform still writes an explicit identity matrix, so every layer
			// produces the same operator sequence whether or not a transform was given.
			if (transform.IsIdentity)
				editor.ModifyMatrix(1, 0, 0, 1, 0, 0);
			else
				editor.ModifyMatrix(transform.scaleX, transform.skewY, transform.skewX, transform.scaleY, transform.offsetX, transform.offsetY);

			resources.GetDictionary().Set(key, form);
			editor.DrawForm(form);
			editor.RestoreGraphicsState();
		}

		/// <summary>
		/// Holds the forms found so far, so the content searches in _GetForm can compare elements
		/// against them by reference.
		/// </summary>
		private sealed class FormMatcher
		{
			public PdfForm _interForm;

			public PdfForm _innerForm;

			public bool _IsRefToInterForm(PdfContentElement element)
			{
				return element.ElementType == PdfContentElementType.Form && ((PdfFormContent) element).Form == _interForm;
			}

			public bool _IsRefToInnerForm(PdfContentElement element)
			{
				return element.ElementType == PdfContentElementType.Form && ((PdfFormContent) element).Form == _innerForm;
			}
		}
	}
}
