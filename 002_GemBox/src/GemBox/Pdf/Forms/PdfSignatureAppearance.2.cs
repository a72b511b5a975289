using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents the appearance of a <see cref="PdfSignatureField"/>.
	/// </summary>
	public sealed class PdfSignatureAppearance : PdfFieldAppearance
	{
		#region ValueHolders

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfSignatureField field;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String nameLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String distinguishedNameLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String distinguishedName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String reasonLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String reason;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String locationLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String location;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String contactInfoLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String contactInfo;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String dateLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String dateFormat;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String componentVersionLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTimeOffset? date;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IFormatProvider dateFormatProvider;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Boolean includeVersionStamp;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Boolean includeLabels;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Boolean shrinkTextOnOverflow;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Boolean iconScale;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Double lineHeight;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Double maxTextWidth;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Double textExtent;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPoint position;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPoint textBoundsAlignment;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPoint iconAlignment;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfTextPlacement textPlacement;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfExternalObject icon;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfScaleCondition iconScaleCondition;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfForm backgroundLayer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfForm signatureValidLayer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfForm signatureLayer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfForm signatureInvalidLayer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfForm validityTextLayer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfMatrix signatureValidLayerTransform;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfMatrix signatureInvalidLayerTransform;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfMatrix validityTextLayerTransform;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Boolean hasTextHolders;

		#endregion

		#region Constructors/Destructors/Finalizers

		internal PdfSignatureAppearance(PdfSignatureField field) : base(field)
		{
			this.field = field;
			this.InitializeProperties();
		}

		#endregion

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName frameName = PdfName.Form;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName backgroundLayerName = PdfName.Normal;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName signatureValidLayerName = PdfName.SignatureValid;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName signatureLayerName = PdfName.Signature;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName signatureInvalidLayerName = PdfName.SignatureInvalid;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName validityTextLayerName = PdfName.ValidityText;

		#endregion

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override PdfField Field => this.field;

		/// <summary>
		/// Gets or sets the label for the <see cref="PdfSignature.Name"/> property.
		/// </summary>
		public String NameLabel
		{
			get => this.nameLabel;
			set
			{
				// The comparison uses the getter, so OnChanged is raised before the field is
				// written.
				if (this.NameLabel != value)
					this.OnChanged();

				this.nameLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the <see cref="PdfSignature.Name"/> property that is used while formatting the appearance.
		/// </summary>
		/// <remarks>
		/// When this property is <see langword="null"/>, the <see cref="PdfSigner.Name"/> property of the <see cref="PdfSigner"/> object is used.
		/// </remarks>
		/// <value>The default value is set to the name of the current signature value.</value>
		public String Name
		{
			get => this.name ?? this.field.Value?.Name;
			set
			{
				// The getter includes the fallback to the signature value. Setting a value equal
				// to the inherited one therefore raises no change event, but it is still stored.
				if (this.Name != value)
					this.OnChanged();

				this.name = value;
			}
		}

		/// <summary>
		/// Gets or sets the label that is displayed before the <see cref="DistinguishedName"/> property.
		/// </summary>
		public String DistinguishedNameLabel
		{
			get => this.distinguishedNameLabel;
			set
			{
				if (this.DistinguishedNameLabel != value)
					this.OnChanged();

				this.distinguishedNameLabel = value;
			}
		}
		/// <summary>
		/// Gets or sets the value of a distinguished name of a certification authority of the signing certificate that is used while formatting the appearance.
		/// When it isn't explicitly set, the default behavior is to use the value of the <see cref="PdfSigner.DistinguishedName"/> property.
		/// </summary>
		/// <value>The default value is set to <see langword="null"/>, which means that the value will be read from the <see cref="PdfSigner.DistinguishedName"/>
		/// property when formatting the appearance.</value>
		public String DistinguishedName
		{
			get => this.distinguishedName;
			set
			{
				if (this.DistinguishedName != value)
					this.OnChanged();

				this.distinguishedName = value;
			}
		}

		/// <summary>
		/// Gets or sets the label that is displayed before the <see cref="PdfSignature.Reason"/> property.
		/// </summary>
		public String ReasonLabel
		{
			get => this.reasonLabel;
			set
			{
				if (this.ReasonLabel != value)
					this.OnChanged();

				this.reasonLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the <see cref="PdfSignature.Reason"/> property that is used while formatting the appearance.
		/// </summary>
		/// <remarks>
		/// When this property is <see langword="null"/>, the <see cref="PdfSigner.Reason"/> property
		/// of the <see cref="PdfSigner"/> object is used.
		/// </remarks>
		/// <value>The default value is set to the reason of the current signature value.</value>
		public String Reason
		{
			get => this.reason ?? this.field.Value?.Reason;
			set
			{
				if (this.Reason != value)
					this.OnChanged();

				this.reason = value;
			}
		}

		/// <summary>
		/// Gets or sets the label that is displayed before the <see cref="PdfSignature.Location"/> property.
		/// </summary>
		public String LocationLabel
		{
			get => this.locationLabel;
			set
			{
				if (this.LocationLabel != value)
					this.OnChanged();

				this.locationLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the <see cref="PdfSignature.Location"/> property that is used while formatting the appearance.
		/// </summary>
		/// <remarks>
		/// When this property is <see langword="null"/>, the <see cref="PdfSigner.Location"/> property
		/// of the <see cref="PdfSigner"/> object is used.
		/// </remarks>
		/// <value>The default value is set to the location of the current signature value.</value>
		public String Location
		{
			get => this.location ?? this.field.Value?.Location;
			set
			{
				if (this.Location != value)
					this.OnChanged();

				this.location = value;
			}
		}

		/// <summary>
		/// Gets or sets the label that is displayed before the <see cref="PdfSignature.ContactInfo"/> property.
		/// </summary>
		public String ContactInfoLabel
		{
			get => this.contactInfoLabel;
			set
			{
				if (this.ContactInfoLabel != value)
					this.OnChanged();

				this.contactInfoLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the <see cref="PdfSignature.ContactInfo"/> property that is used while formatting the appearance.
		/// </summary>
		/// <remarks>
		/// When this property is <see langword="null"/>, the <see cref="PdfSigner.ContactInfo"/> property
		/// of the <see cref="PdfSigner"/> object is used.
		/// </remarks>
		/// <value>The default value is an empty string.</value>
		public String ContactInfo
		{
			get => this.contactInfo ?? this.field.Value?.ContactInfo;
			set
			{
				if (this.ContactInfo != value)
					this.OnChanged();

				this.contactInfo = value;
			}
		}

		/// <summary>
		/// Gets or sets the label that is displayed before the <see cref="PdfSignature.Date"/> property.
		/// </summary>
		public String DateLabel
		{
			get => this.dateLabel;
			set
			{
				if (this.DateLabel != value)
					this.OnChanged();

				this.dateLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the <see cref="PdfSignature.Date"/> property that is displayed when the signature field is signed.
		/// </summary>
		/// <remarks>
		/// When this property is <see langword="null"/>, the <see cref="PdfSigner.Date"/> property of the <see cref="PdfSigner"/> object is used.
		/// </remarks>
		/// <value>The default value is set to the date of the current signature value.</value>
		public DateTimeOffset? Date
		{
			get => this.date ?? this.field.Value?.Date;
			set
			{
				if (this.Date != value)
					this.OnChanged();

				this.date = value;
			}
		}

		/// <summary>
		/// Gets or sets a standard or custom date format string that is used when formatting date value.
		/// The date is formatted by using the <see cref="DateTimeOffset.ToString(String,IFormatProvider)"/> method.
		/// An empty string excludes the date from the appearance.
		/// </summary>
		/// <value>The default value is set to <see langword="null"/>, which formats date using the general date and time pattern.</value>
		/// <exception cref="System.FormatException">Thrown when appearance is updated and a custom date format isn't valid.</exception>
		public String DateFormat
		{
			get => this.dateFormat;
			set
			{
				if (this.DateFormat != value)
					this.OnChanged();

				this.dateFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="IFormatProvider"/> object that is used when formatting date value.
		/// </summary>
		/// <remarks>
		/// If you set the <see cref="DateFormatProvider"/> property to <see langword="null"/>,
		/// the <see cref="DateTimeOffset.ToString(String,IFormatProvider)"/> method internally replaces it with the <see cref="DateTimeFormatInfo.CurrentInfo"/> property.
		/// </remarks>
		/// <value>The default value is set to <see langword="null"/>, which means that formatting value uses the current culture's date and time formatting conventions.</value>
		public IFormatProvider DateFormatProvider
		{
			get => this.dateFormatProvider;
			set
			{
				if (this.DateFormatProvider != value)
					this.OnChanged();

				this.dateFormatProvider = value;
			}
		}

		/// <summary>
		/// True only when a date was set explicitly on this appearance.
		/// </summary>
		internal Boolean HasAnyDate() => this.date != null;

		internal Boolean HasTextHolders() => this.hasTextHolders;
		private void SetHasTextHolders(Boolean value) => this.hasTextHolders = value;

		#endregion

		/// <summary>
		/// Gets or sets the label that is displayed before the component version value.
		/// </summary>
		/// <value>The default value is <c>Signed with</c>.</value>
		public String ComponentVersionLabel
		{
			// The getter default applies only to reading this property. When the field is null,
			// UpdateMetadata builds its own label.
			get => this.componentVersionLabel ?? "Signed with";
			set
			{
				if (this.ComponentVersionLabel != value)
					this.OnChanged();

				this.componentVersionLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the component version should be included in the appearance.
		/// </summary>
		/// <value>The default value is <see langword="false"/>.</value>
		public Boolean IncludeComponentVersion
		{
			get => this.includeVersionStamp;
			set
			{
				if (this.IncludeComponentVersion != value)
					this.OnChanged();

				this.includeVersionStamp = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the labels should be included in the appearance.
		/// </summary>
		/// <value>The default value is <see langword="true"/>.</value>
		public Boolean IncludeLabels
		{
			get => this.includeLabels;
			set
			{
				if (this.IncludeLabels != value)
					this.OnChanged();

				this.includeLabels = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the text should be shrinked when the text is longer than the available space.
		/// </summary>
		/// <value>The default value is <see langword="false"/>.</value>
		public Boolean ShrinkTextOnOverflow
		{
			get => this.shrinkTextOnOverflow;
			set
			{
				if (this.ShrinkTextOnOverflow != value)
					this.OnChanged();

				this.shrinkTextOnOverflow = value;
			}
		}

		/// <summary>
		/// Gets or sets a distance between consecutive lines of static text.
		/// </summary>
		/// <value>The default value is <c>11.56</c>.</value>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="value"/> is a negative number.</exception>
		public Double LineHeight
		{
			get => this.lineHeight;
			set
			{
				// Negative values are rejected before anything is stored. Zero is allowed.
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, ValueMustBeNonNegative);

				if (this.LineHeight != value)
					this.OnChanged();

				this.lineHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum width of the static text when lines will be automatically wrapped.
		/// </summary>
		/// <value>The default value is <c>0</c>.</value>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="value"/> is a negative number.</exception>
		public Double MaxTextWidth
		{
			get => this.maxTextWidth;
			set
			{
				// Zero is the default and is stored like any other non-negative value.
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, ValueMustBeNonNegative);

				if (this.MaxTextWidth != value)
					this.OnChanged();

				this.maxTextWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the position of the first letter of the static text.
		/// </summary>
		/// <value>The default value is <c>(1.66, 0)</c>.</value>
		public PdfPoint Position
		{
			get => this.position;
			set
			{
				if (this.Position != value)
					this.OnChanged();

				this.position = value;
			}
		}

		#region CopyOfDefaultAppearanceTemplate

		/// <summary>
		/// Gets or sets the border width of the appearance.
		/// </summary>
		public Double BorderWidth
		{
			get => this.GetBorderWidth();
			set => this.SetBorderWidth(value);
		}

		/// <summary>
		/// Gets or sets the border style of the appearance.
		/// </summary>
		public PdfBorderStyle BorderStyle
		{
			get => this.GetBorderStyle();
			set => this.SetBorderStyle(value);
		}

		/// <summary>
		/// Gets or sets the dash pattern of the border.
		/// </summary>
		public PdfLineDashPattern BorderDashPattern
		{
			get => this.GetBorderDashPattern();
			set => this.SetBorderDashPattern(value);
		}

		/// <summary>
		/// Gets or sets the border color of the appearance.
		/// </summary>
		public PdfColor? BorderColor
		{
			get => this.GetBorderColor();
			set => this.SetBorderColor(value);
		}

		/// <summary>
		/// Gets or sets the background color of the appearance.
		/// </summary>
		/// <remarks>
		/// The value <see langword="null"/> represents transparent color.
		/// </remarks>
		public PdfColor? BackgroundColor
		{
			get => this.GetBackgroundColor();
			set => this.SetBackgroundColor(value);
		}

		/// <summary>
		/// Gets or sets the text color of the appearance.
		/// </summary>
		public PdfColor FontColor
		{
			get => this.GetFontColor();
			set => this.SetFontColor(value);
		}

		/// <summary>
		/// Gets or sets the font size of the appearance.
		/// </summary>
		/// <remarks>
		/// The value of zero represents auto sizing.
		/// </remarks>
		public Double FontSize
		{
			get => this.GetFontSize();
			set => this.SetFontSize(value);
		}

		/// <summary>
		/// Gets or sets the font face of the appearance.
		/// </summary>
		public PdfFontFace FontFace
		{
			get => this.GetFontFace();
			set => this.SetFontFace(value);
		}

		/// <summary>
		/// Gets or sets the font of the appearance.
		/// </summary>
		public PdfFont Font
		{
			get => this.GetFont();
			set => this.SetFont(value);
		}

		/// <summary>
		/// Gets or sets the font family of the <see cref="FontFace"/> property.
		/// </summary>
		/// <exception cref="System.ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		public PdfFontFamily FontFamily
		{
			get => this.FontFace.Family;
			set => this.FontFace = this.FontFace.WithFamily(value ?? throw new ArgumentNullException(nameof(value)));
		}

		/// <summary>
		/// Gets or sets the font style of the <see cref="FontFace"/> property.
		/// </summary>
		public PdfFontStyle FontStyle
		{
			get => this.FontFace.Style;
			set => this.FontFace = this.FontFace.WithStyle(value);
		}

		/// <summary>
		/// Gets or sets the font weight of the <see cref="FontFace"/> property.
		/// </summary>
		public PdfFontWeight FontWeight
		{
			get => this.FontFace.Weight;
			set => this.FontFace = this.FontFace.WithWeight(value);
		}

		/// <summary>
		/// Gets or sets the font stretch of the <see cref="FontFace"/> property.
		/// </summary>
		public PdfFontStretch FontStretch
		{
			get => this.FontFace.Stretch;
			set => this.FontFace = this.FontFace.WithStretch(value);
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the <see cref="FontSize"/>, <see cref="FontColor"/>, and <see cref="Font"/> properties are set as transient.
		/// </summary>
		public Boolean IsFontTransient
		{
			get => this.GetIsFontTransient();
			set => this.SetIsFontTransient(value);
		}

		/// <summary>
		/// Gets or sets the alignment of the static text.
		/// </summary>
		public PdfTextAlignment TextAlignment
		{
			get => this.GetTextAlignment();
			set => this.SetTextAlignment(value);
		}

		#endregion

		/// <summary>
		/// Gets or sets the <see cref="PdfTextPlacement"/> value that indicates how the text should be placed around the <see cref="Icon"/>.
		/// </summary>
		/// <value>The default value is <see cref="PdfTextPlacement.TextOnly"/>.</value>
		public PdfTextPlacement TextPlacement
		{
			get => this.textPlacement;
			set
			{
				if (this.TextPlacement != value)
					this.OnChanged();

				this.textPlacement = value;
			}
		}
		/// <summary>
		/// Gets or sets the distance between text and icon represented as normalized length.
		/// </summary>
		/// <remarks>
		/// The text extent is ignored when <see cref="Icon"/> is <see langword="null"/>.
		/// </remarks>
		/// <value>The default value is <c>0.5</c>.</value>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="value"/> isn't between <c>0</c> and <c>1</c>.</exception>
		public Double TextExtent
		{
			get => this.textExtent;
			set
			{
				if (this.TextExtent != value)
				{
					// The range is checked only when the value differs from the current one.
					if (value < 0 || value > 1)
						throw new ArgumentOutOfRangeException(nameof(value), value, ExceptionMessages.ValueOutOfRange(0, 1));

					this.OnChanged();
				}

				this.textExtent = value;
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the text bounds.
		/// </summary>
		/// <value>The default value is <c>(0, 1)</c>.</value>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="value"/> has an axis value that isn't between <c>0</c> and <c>1</c>.</exception>
		public PdfPoint TextBoundsAlignment
		{
			get => this.textBoundsAlignment;
			set
			{
				if (this.TextBoundsAlignment != value)
				{
					// Both axes must lie within 0 to 1, with both ends included.
					if (value.X < 0 || value.X > 1 || value.Y < 0 || value.Y > 1)
						throw new ArgumentOutOfRangeException(nameof(value), value, ExceptionMessages.ValueOutOfRange(0, 1));

					this.OnChanged();
				}

				this.textBoundsAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the icon used to visually present the field as a signature.
		/// </summary>
		/// <value>The default value is <see langword="null"/>.</value>
		public PdfExternalObject Icon
		{
			get => this.icon;
			set
			{
				if (this.Icon != value)
					this.OnChanged();

				this.icon = value;
			}
		}
		/// <summary>
		/// Gets or sets a value that indicates when <see cref="Icon"/> should be scaled in order to fit inside the annotation.
		/// </summary>
		/// <remarks>
		/// This value is ignored when <see cref="Icon"/> property is <see langword="null"/>.
		/// </remarks>
		/// <value>The default value is <see cref="PdfScaleCondition.Always"/>.</value>
		public PdfScaleCondition IconScaleCondition
		{
			get => this.iconScaleCondition;
			set
			{
				if (this.IconScaleCondition != value)
					this.OnChanged();

				this.iconScaleCondition = value;
			}
		}
		/// <summary>
		/// Gets or sets a value that indicates whether the <see cref="Icon"/> should retain its relative width and height when scaled.
		/// </summary>
		/// <remarks>
		/// This value is ignored when <see cref="Icon"/> property is <see langword="null"/>.
		/// </remarks>
		/// <value>The default value is <see langword="true"/>.</value>
		public Boolean IconScaleProportional
		{
			get => this.iconScale;
			set
			{
				if (this.IconScaleProportional != value)
					this.OnChanged();

				this.iconScale = value;
			}
		}
		/// <summary>
		/// Gets or sets the icon alignment within valid range of alignment when icon is not scaled to fill the annotation rectangle.
		/// </summary>
		/// <value>The default value is <c>(0.5, 0.5)</c>, which means that the icon is placed in the middle.</value>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="value"/> has an axis value that isn't between <c>0</c> and <c>1</c>.</exception>
		public PdfPoint IconAlignment
		{
			get => this.iconAlignment;
			set
			{
				if (this.IconAlignment != value)
				{
					if (value.X < 0 || value.X > 1 || value.Y < 0 || value.Y > 1)
						throw new ArgumentOutOfRangeException(nameof(value), value, ExceptionMessages.ValueOutOfRange(0, 1));

					this.OnChanged();
				}

				this.iconAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the background layer of the appearance.
		/// </summary>
		/// <remarks>
		/// If set, the <paramref name="value"/> BBox needs to start at the origin and have the size of the appearance bounds.
		/// </remarks>
		/// <exception cref="System.ArgumentException">Thrown when the <paramref name="value"/> BBox doesn't match the appearance bounds.</exception>
		public PdfForm BackgroundLayer
		{
			// When no layer was set, the background form stored in the existing normal appearance
			// is returned. This may be null.
			get => this.backgroundLayer ?? this.GetForm(backgroundLayerName, out PdfFormContent _);
			set
			{
				if (this.backgroundLayer != value)
				{
					if (value != null)
					{
						// The form's BBox must start at (0, 0) and match the width and height of
						// the annotation bounds. Comparison is done with OrdinalMath.IsEqual.
						var bbox = (PdfRect)value.BoundingBox;
						var rect = (PdfRect)this.Get().Bounds;

						if (!OrdinalMath.IsEqual(bbox.Left, 0) ||
							!OrdinalMath.IsEqual(bbox.Bottom, 0) ||
							!OrdinalMath.IsEqual(bbox.Width, rect.Width) ||
							!OrdinalMath.IsEqual(bbox.Height, rect.Height))
						{
							throw new ArgumentException(AppearancesMustHaveSameBBox, nameof(value));
						}
					}

					this.OnChanged();
				}

				this.backgroundLayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the signature valid layer of the appearance.
		/// </summary>
		public PdfForm SignatureValidLayer
		{
			get => this.signatureValidLayer;
			set
			{
				if (this.signatureValidLayer != value)
					this.OnChanged();

				this.signatureValidLayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the signature valid layer transform of the appearance.
		/// </summary>
		/// <remarks>
		/// The <paramref name="value"/> is used to transform the <see cref="SignatureValidLayer"/>.
		/// </remarks>
		public PdfMatrix SignatureValidLayerTransform
		{
			get => this.signatureValidLayerTransform;
			set
			{
				if (this.signatureValidLayerTransform != value)
					this.OnChanged();

				this.signatureValidLayerTransform = value;
			}
		}

		/// <summary>
		/// Gets or sets the signature layer of the appearance.
		/// </summary>
		/// <remarks>
		/// If set, the <paramref name="value"/> BBox needs to start at the origin and have the size of the appearance bounds.
		/// </remarks>
		/// <exception cref="System.ArgumentException">Thrown when the <paramref name="value"/> BBox doesn't match the appearance bounds.</exception>
		public PdfForm SignatureLayer
		{
			// A stored signature layer is read back only when the field holds a signature value.
			get => this.signatureLayer ?? (this.field.Value != null ? this.GetForm(signatureLayerName, out _) : null);
			set
			{
				if (this.signatureLayer != value)
				{
					if (value != null)
					{
						var bbox = (PdfRect)value.BoundingBox;
						var rect = (PdfRect)this.Get().Bounds;

						if (!OrdinalMath.IsEqual(bbox.Left, 0) ||
							!OrdinalMath.IsEqual(bbox.Bottom, 0) ||
							!OrdinalMath.IsEqual(bbox.Width, rect.Width) ||
							!OrdinalMath.IsEqual(bbox.Height, rect.Height))
						{
							throw new ArgumentException(AppearancesMustHaveSameBBox, nameof(value));
						}
					}

					this.OnChanged();
				}

				this.signatureLayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the signature invalid layer of the appearance.
		/// </summary>
		public PdfForm SignatureInvalidLayer
		{
			get => this.signatureInvalidLayer;
			set
			{
				if (this.signatureInvalidLayer != value)
					this.OnChanged();

				this.signatureInvalidLayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the signature invalid layer transform of the appearance.
		/// </summary>
		/// <remarks>
		/// The <paramref name="value"/> is used to transform the <see cref="SignatureInvalidLayer"/>.
		/// </remarks>
		public PdfMatrix SignatureInvalidLayerTransform
		{
			get => this.signatureInvalidLayerTransform;
			set
			{
				if (this.signatureInvalidLayerTransform != value)
					this.OnChanged();

				this.signatureInvalidLayerTransform = value;
			}
		}

		/// <summary>
		/// Gets or sets the validity text layer of the appearance.
		/// </summary>
		public PdfForm ValidityTextLayer
		{
			get => this.validityTextLayer;
			set
			{
				if (this.validityTextLayer != value)
					this.OnChanged();

				this.validityTextLayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the validity text layer transform of the appearance.
		/// </summary>
		/// <remarks>
		/// The <paramref name="value"/> is used to transform the <see cref="ValidityTextLayer"/>.
		/// </remarks>
		public PdfMatrix ValidityTextLayerTransform
		{
			get => this.validityTextLayerTransform;
			set
			{
				if (this.validityTextLayerTransform != value)
					this.OnChanged();

				this.validityTextLayerTransform = value;
			}
		}

		/// <summary>
		/// Updates the appearance based on the specified <paramref name="signer"/> data.
		/// </summary>
		public void Update(PdfSigner signer) =>
			this.UpdateAppearance(signer);

		private void UpdateAppearance(PdfSigner? signer)
		{
			this.UpdateState();

			if (this.NeedsUpdate())
			{
				var document = this.Document;
				var bounds = this.Get().Bounds;

				// The form is laid out in unrotated space. normal.Transform then maps it onto the
				// rotated annotation bounds, so size and transform must use the same turns.
				var turns = PdfMatrix.GetRightAngleRotationTurns(this.Orientation);
				var size = PdfSize.From(bounds.GetArea(), turns, 1);

				// Without a signer no text frame is built. The appearance then shows only the
				// custom background layer or a plain border and fill.
				var normal = signer != null ? this.CreateNormal(document, size, signer) : (this.backgroundLayer ?? this.CreateEmptyNormal(document, size));
				normal.Transform = PdfMatrix.From(turns, bounds);

				this.Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.Normal, normal);
			}
		}

		#region EndEdit

		private protected override void RaiseEndEditHandlers()
		{
			var form = this.field.Form;
			// Signer data is passed only when this field is the form's current signature field.
			// Any other field is rebuilt without a signer, so it falls back to the background
			// layer or an empty normal form.
			this.UpdateAppearance(form?.GetSignatureField() == this.field ? form.GetSignatureData() as PdfSigner : null);
		}

		#endregion

		internal void Touch(DateTimeOffset? defaultDate, DateTimeOffset current)
		{
			// This only acts when an update is pending, the last built text held a date line, and
			// some date, own or default, is available.
			if (this.NeedsUpdate() && this.HasTextHolders() && (this.Date ?? defaultDate) != null)
			{
				// HasAnyDate looks only at the explicitly set date, not the one inherited from the
				// signature value. An inherited date is therefore left as it is and is not
				// overwritten with current.
				if (this.HasAnyDate())
					this.Date = current; // This call requires updating the appearance.

				// The font settings are marked transient whenever the date text will change.
				this.SetIsFontTransient(true);
			}
		}

		/// <summary>
		/// Returns the named layer form from inside the frame of the stored normal appearance,
		/// along with the content element that draws it.
		/// </summary>
		private PdfForm? GetForm(PdfName resourceName, out PdfFormContent? content)
		{
			content = null;

			var normal = this.Get(PdfAppearanceTrigger.Normal, PdfAppearanceState.Normal);
			if (normal == null)
				return null;

			// This walk expects Normal, then the frame XObject under frameName, then the layer
			// under resourceName. If any link is missing, the method returns null and content
			// stays null.
			var formResources = normal.Resources?.GetXObjects().GetResource(frameName, 0, out _) as PdfForm;
			if (formResources == null)
				return null;

			var form = formResources.Resources?.GetXObjects().GetResource(resourceName, 0, out _) as PdfForm;
			if (form == null)
				return null;

			// Only the top-level elements of the normal content are searched for the frame form,
			// so a frame nested deeper is not found and the result is null.
			var paragraph = (PdfFormContent)(normal.Content ?? normal.GetContent(this.field.Page, false)).Elements.All(false).FirstOrDefault(element => element is PdfFormContent innerForm && innerForm.Form == formResources);
			if (paragraph == null)
				return null;

			// The layer must be drawn directly inside the frame content. Matching is by form
			// reference, not by name, so a resource entry that is never drawn is not found.
			var textForm = (PdfFormContent)paragraph.Content.Elements.All(false).FirstOrDefault(element => element is PdfFormContent innerForm && innerForm.Form == form);
			if (textForm == null)
				return null;

			content = textForm;
			return form;
		}

		/// <summary>
		/// Returns the string representation of the appearance.
		/// </summary>
		public override String ToString()
		{
			// A signed field reports the text of the signature layer, and an unsigned field the
			// text of the background layer. The result is empty when that layer or its content
			// cannot be found.
			this.GetForm(this.field.Value != null ? signatureLayerName : backgroundLayerName, out PdfFormContent? text);
			if (text == null)
				return String.Empty;

			return text.Content.ToString();
		}

		#region Methods

		/// <summary>
		/// Creates a blank form of the given size and returns its canvas and resources for drawing.
		/// The caller must dispose the canvas.
		/// </summary>
		private static PdfForm CreateForm(PdfDocument document, PdfSize size, out PdfCanvas canvas, out PdfResources resources)
		{
			var form = new PdfForm(document, size);
			resources = form.Resources;
			canvas = PdfCanvas.From(form, null);
			return form;
		}

		private static void DrawForm(PdfCanvas canvas, PdfResources resources, PdfName name, PdfForm form, PdfMatrix matrix)
		{
			canvas.SaveGraphicsState();

			// An identity matrix still writes an explicit identity concat, so the saved state
			// always holds a matrix operation.
			if (matrix.IsIdentity)
				canvas.ConcatCurrentMatrix(1, 0, 0, 1, 0, 0);
			else
				canvas.ConcatCurrentMatrix(matrix.A, matrix.B, matrix.C, matrix.D, matrix.E, matrix.F);

			// The form is registered under its name so that GetForm can find it again by name.
			resources.GetXObjects().SetResource(name, form);
			canvas.DrawExternalObject(form);
			canvas.RestoreGraphicsState();
		}

		/// <summary>
		/// These are the defaults used when no value is set. A null value means the signature value
		/// or the signer supplies it later.
		/// </summary>
		private void InitializeProperties()
		{
			// Signer props
			this.nameLabel = "Name:";
			this.name = null;
			this.distinguishedNameLabel = "Issuer DN:";
			this.distinguishedName = null;
			this.contactInfoLabel = "Contact:";
			// Contact is empty rather than null by default. The getter then returns the empty
			// string instead of falling back to the signature value.
			this.contactInfo = String.Empty;
			this.reasonLabel = "Reason:";
			this.reason = null;
			this.locationLabel = "Location:";
			this.location = null;
			// Date props
			this.dateLabel = "Date:";
			this.date = null;
			this.dateFormat = null;
			this.dateFormatProvider = null;
			// Component info props
			this.componentVersionLabel = null;
			this.includeVersionStamp = false;
			// Text formatter props
			this.includeLabels = true;
			this.lineHeight = 11.56;
			// Position
			this.position = new PdfPoint(1.66, 0);
			// Icon props
			this.textPlacement = PdfTextPlacement.TextOnly;
			this.textExtent = 0.5;
			this.textBoundsAlignment = new PdfPoint(0, 1);
			this.icon = null;
			this.iconScaleCondition = PdfScaleCondition.Always;
			this.iconScale = true;
			this.iconAlignment = PdfPoint.Center;
			// Other layers
			this.signatureValidLayer = null;
			this.signatureValidLayerTransform = PdfMatrix.Identity;
			this.signatureInvalidLayer = null;
			this.signatureInvalidLayerTransform = PdfMatrix.Identity;
			this.validityTextLayer = null;
			this.validityTextLayerTransform = PdfMatrix.Identity;
		}

		private String? AddLabelAndTrim(String? label, String value)
		{
			// The label and value are joined with no separator, so any spacing must be part of the
			// label: "Name:" and "X" give "Name:X". With IncludeLabels false, or a null label,
			// only the value remains.
			var result = (this.IncludeLabels ? label : null) + value;

			// Every line ends with U+200B, a zero-width space, so even a value that is only a
			// label still yields a line.
			return result + "\u200B";
		}

		/// <summary>
		/// Lines are produced in this fixed order: name, issuer DN, contact, reason, location,
		/// date, version. dateString is non-null only when a date line was added.
		/// </summary>
		private List<String> UpdateMetadata(PdfSigner? signer, out String? dateString)
		{
			dateString = null;

			var list = new List<String>();

			// Explicit appearance values, or the signature value behind them, win over the signer.
			// Values are trimmed, and a line that is empty after trimming is skipped.
			var name = (this.Name ?? signer?.Name)?.Trim();
			if (!String.IsNullOrEmpty(name))
				list.Add(this.AddLabelAndTrim(this.NameLabel, name));

			var distinguishedName = (this.DistinguishedName ?? signer?.DistinguishedName)?.Trim();
			if (!String.IsNullOrEmpty(distinguishedName))
				list.Add(this.AddLabelAndTrim(this.DistinguishedNameLabel, distinguishedName));

			// ContactInfo defaults to an empty string, not null, so the signer's contact is used
			// only after ContactInfo is set to null.
			var contactInfo = (this.ContactInfo ?? signer?.ContactInfo)?.Trim();
			if (!String.IsNullOrEmpty(contactInfo))
				list.Add(this.AddLabelAndTrim(this.ContactInfoLabel, contactInfo));

			var reason = (this.Reason ?? signer?.Reason)?.Trim();
			if (!String.IsNullOrEmpty(reason))
				list.Add(this.AddLabelAndTrim(this.ReasonLabel, reason));

			var location = (this.Location ?? signer?.Location)?.Trim();
			if (!String.IsNullOrEmpty(location))
				list.Add(this.AddLabelAndTrim(this.LocationLabel, location));

			// A null format uses the general date and time pattern. An empty string leaves the
			// date line out entirely.
			if (this.DateFormat == null || this.DateFormat.Length > 0)
			{
				if ((this.Date ?? signer?.Date) is DateTimeOffset date)
				{
					// A custom format that is not valid throws FormatException here, while the
					// appearance is being updated rather than when DateFormat is set.
					var formattedDate = date.ToString(this.DateFormat, this.DateFormatProvider);
					dateString = this.AddLabelAndTrim(this.DateLabel, formattedDate);
					list.Add(dateString);
				}
			}

			if (this.IncludeComponentVersion)
			{
				// The backing field is read here, not the property, so the "Signed with" getter
				// default is not used. When the field is unset, the label becomes "<application
				// name> version:", with "GemBox.Pdf" used when the signer gives no name.
				list.Add(this.AddLabelAndTrim(this.componentVersionLabel ?? $"{signer?.ApplicationName ?? "GemBox.Pdf"} version:", signer?.ApplicationVersion ?? ComponentInfo.Version));
			}

			return list;
		}

		private PdfForm CreateEmptyNormal(PdfDocument document, PdfSize size)
		{
			var borderStyle = this.BorderStyle;
			var borderWidth = this.BorderWidth;
			var borderColor = this.BorderColor;
			var backgroundColor = this.BackgroundColor;

			// Inset and beveled styles draw a border even with no border colour. The other styles
			// need a colour and a positive width.
			var hasBorder = borderWidth > 0 && (borderStyle == PdfBorderStyle.Inset || borderStyle == PdfBorderStyle.Beveled || borderColor != null);
			var hasBackgroundColor = backgroundColor != null;

			if (hasBorder || hasBackgroundColor)
			{
				var form = new PdfForm(document, size);
				var content = form.Content;
				content.BeginEdit();
				PdfAppearance.DrawRectangle(content, size, backgroundColor,
					this.CreateEmptyBackgroundGradient(), false);
				// The border is drawn after the fill so it sits on top. Bevel shading uses white
				// when the background is transparent.
				PdfAppearance.DrawRectangle(content, size, borderColor,
					borderWidth, borderStyle, this.BorderDashPattern, this.GetGradientLength(), backgroundColor ?? PdfColors.White, false);
				content.EndEdit(false);
				return form;
			}
			else
			{
				// With no border and no fill, the form only paints the named XObject Sh.
				var normalForm = CreateForm(document, size, out var normalCanvas, out _);
				using (normalCanvas)
					normalCanvas.DrawXObject(PdfName.Sh);

				return normalForm;
			}
		}

		/// <summary>
		/// The normal appearance wraps a single frame form, registered under frameName, which holds
		/// all the layers. GetForm relies on this nesting.
		/// </summary>
		private PdfForm CreateNormal(PdfDocument document, PdfSize size, PdfSigner? signer)
		{
			var form = CreateForm(document, size, out var canvas, out var resources);
			using (canvas)
				DrawForm(canvas, resources, frameName, this.CreateFrame(document, size, signer), default);

			return form;
		}

		private PdfForm CreateFrame(PdfDocument document, PdfSize size, PdfSigner? signer)
		{
			var form = CreateForm(document, size, out var canvas, out var resources);
			var isSigned = this.field.Value != null;

			using (canvas)
			{
				// The background is always drawn first. For a signed field, each later layer is
				// painted over the earlier ones in the order valid, signature, invalid, validity
				// text. Changing this order changes what is visible.
				DrawForm(canvas, resources, backgroundLayerName, this.backgroundLayer ?? this.CreateEmptyNormal(document, size), default);
				if (isSigned)
				{
					// Order is important.
					if (this.signatureValidLayer != null)
						DrawForm(canvas, resources, signatureValidLayerName, this.signatureValidLayer, this.signatureValidLayerTransform);
					// A custom signature layer replaces the generated text and icon entirely.
					DrawForm(canvas, resources, signatureLayerName, this.signatureLayer ?? this.CreateSignatureLayer(document, size, signer), default);
					if (this.signatureInvalidLayer != null)
						DrawForm(canvas, resources, signatureInvalidLayerName, this.signatureInvalidLayer, this.signatureInvalidLayerTransform);
					if (this.validityTextLayer != null)
						DrawForm(canvas, resources, validityTextLayerName, this.validityTextLayer, this.validityTextLayerTransform);
				}
			}

			return form;
		}

		private PdfForm CreateSignatureLayer(PdfDocument document, PdfSize size, PdfSigner? signer)
		{
			var icon = this.Icon;

			var form = new PdfForm(document, size);
			var content = form.Content;
			content.BeginEdit();

			var textPlacement = this.TextPlacement;
			// IconOnly builds no paragraph. The paragraph is also null when there are no text
			// lines.
			using (var paragraph = textPlacement != PdfTextPlacement.IconOnly ? this.CreateParagraph(signer) : null)
			{
				// The placement is adjusted to what can actually be drawn, given that the
				// paragraph or the icon may be null.
				textPlacement = PdfAppearance.DrawIfValid(textPlacement, paragraph, icon);

				// The extent is NaN when there is no icon, so TextExtent has no effect then. A
				// FontSize of 0 means auto size, so the text is always scaled. Otherwise it
				// shrinks only when ShrinkTextOnOverflow is set and the text is too big, and is
				// never scaled when it is not set.
				PdfAppearance.DrawText(content, size, paragraph, icon, textPlacement,
					icon != null ? this.TextExtent : Double.NaN,
					this.GetFontSize(false), false,
					new PdfBox(this.position.X, this.position.Y, 0, 0),
					(this.FontSize != 0) ? (this.ShrinkTextOnOverflow ? PdfScaleCondition.ContentIsBigger : PdfScaleCondition.Never) : PdfScaleCondition.Always, true,
					this.textBoundsAlignment, this.textBoundsAlignment, default, default,
					this.iconScaleCondition, this.iconScale,
					this.iconAlignment, this.iconAlignment, default);
			}

			content.EndEdit(false);

			return form;
		}

		/// <summary>
		/// Returns null when there is no line to show, so the caller draws only the icon.
		/// </summary>
		private PdfFormattedText? CreateParagraph(PdfSigner? signer)
		{
			var texts = this.UpdateMetadata(signer, out var defaultDateString);
			if (texts.Count == 0)
				return null;

			// This records whether the text held a date line. Touch relies on it to decide whether
			// the appearance needs a fresh date.
			this.SetHasTextHolders(defaultDateString != null);

			var paragraph = new PdfFormattedText();

			this.GetTextFormat().WriteTo(paragraph);
			paragraph.LineHeight = this.LineHeight;
			paragraph.MaxTextWidth = this.MaxTextWidth;
			paragraph.TextAlignment = this.TextAlignment;

			// Every line but the last ends with a line break, so the text has no trailing empty
			// line. texts has at least one item here because of the check above.
			for (var i = 0; i < texts.Count - 1; i++)
				paragraph.AppendLine(texts[i]);

			paragraph.Append(texts[texts.Count - 1]);

			return paragraph;
		}

		#endregion
	}
}
