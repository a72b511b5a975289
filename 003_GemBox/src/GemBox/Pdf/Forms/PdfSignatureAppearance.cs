/*
 * Builds the visible appearance of a signature field as nested form XObjects, keeping every text,
 * font, border, icon and layer setting in private fields. Each setter raises OnChanged only when
 * the new value differs from the current one. UpdateCore clears the current appearance and, if the
 * field is visible, stores a new normal appearance. With a signer, that appearance is a top-level
 * form painting an FRM form, which in turn paints an n0 background and, once the field has a
 * value, the n1–n4 layers. Without a signer, it is just the background form. GetLayer walks the
 * same FRM/n nesting back out of a stored appearance, and Reset supplies the defaults at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Drawing;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.DataStructures;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Holds the appearance settings for one PdfSignatureField and renders them. The Name, Reason,
	/// Location and Date getters fall back to the field's signature value when nothing was set
	/// explicitly.
	/// </summary>
	sealed class PdfSignatureAppearance : PdfFieldAppearance
	{
		#region Private fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfSignatureField field;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string nameLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string distinguishedNameLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string distinguishedName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string reasonLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string reason;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string locationLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string location;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string dateLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string dateFormat;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string componentVersionLabel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTimeOffset? date;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IFormatProvider dateFormatProvider;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool includeComponentVersion;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool includeLabels;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool shrinkTextOnOverflow;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool iconScaleProportional;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double lineHeight;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double maxTextWidth;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double textExtent;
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

		#endregion


		#region Private static fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName FRMName = PdfName.Intern("FRM");
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName n0Name = PdfName.Intern("n0");
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName n1Name = PdfName.Intern("n1");
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName n2Name = PdfName.Intern("n2");
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName n3Name = PdfName.Intern("n3");
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName n4Name = PdfName.Intern("n4");

		#endregion


		#region Constructors and destructor

		internal PdfSignatureAppearance(PdfSignatureField field)
			: base(field)
		{
			// This typed reference backs the Field override, the fallbacks to field.Value in the
			// getters, and the n2-layer checks.
			this.field = field;

			// Reset writes the backing fields directly, so building the object never raises
			// OnChanged.
			this.Reset();
		}

		#endregion


		#region Protected and private properties

		private protected override PdfField Field => this.field;

		#endregion

		#region Public properties

		public string NameLabel
		{
			get => this.nameLabel;
			set
			{
				// Every setter follows this order: compare through the getter, notify on a real
				// change, then store. For Name, Reason, Location and Date the getter includes the
				// field-value fallback. So assigning the value that already comes from the
				// signature stores it explicitly without notifying.
				if (this.NameLabel != value)
					this.OnChanged();

				this.nameLabel = value;
			}
		}

		public string Name
		{
			// The explicit name wins; otherwise the signature value's name is used; the result is
			// null when neither exists.
			get => this.name ?? this.field.Value?.Name;
			set
			{
				if (this.Name != value)
					this.OnChanged();

				this.name = value;
			}
		}

		public string DistinguishedNameLabel
		{
			get => this.distinguishedNameLabel;
			set
			{
				if (this.DistinguishedNameLabel != value)
					this.OnChanged();

				this.distinguishedNameLabel = value;
			}
		}

		public string DistinguishedName
		{
			get => this.distinguishedName;
			set
			{
				if (this.DistinguishedName != value)
					this.OnChanged();

				this.distinguishedName = value;
			}
		}

		public string ReasonLabel
		{
			get => this.reasonLabel;
			set
			{
				if (this.ReasonLabel != value)
					this.OnChanged();

				this.reasonLabel = value;
			}
		}

		public string Reason
		{
			get => this.reason ?? this.field.Value?.Reason;
			set
			{
				if (this.Reason != value)
					this.OnChanged();

				this.reason = value;
			}
		}

		public string LocationLabel
		{
			get => this.locationLabel;
			set
			{
				if (this.LocationLabel != value)
					this.OnChanged();

				this.locationLabel = value;
			}
		}

		public string Location
		{
			get => this.location ?? this.field.Value?.Location;
			set
			{
				if (this.Location != value)
					this.OnChanged();

				this.location = value;
			}
		}

		public string DateLabel
		{
			get => this.dateLabel;
			set
			{
				if (this.DateLabel != value)
					this.OnChanged();

				this.dateLabel = value;
			}
		}

		public DateTimeOffset? Date
		{
			// IsDateSpecified below looks only at the explicit backing field, not at this
			// fallback.
			get => this.date ?? this.field.Value?.Date;
			set
			{
				if (this.Date != value)
					this.OnChanged();

				this.date = value;
			}
		}

		public string DateFormat
		{
			get => this.dateFormat;
			set
			{
				if (this.DateFormat != value)
					this.OnChanged();

				this.dateFormat = value;
			}
		}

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

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsDateSpecified => this.date != null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsDateVisible { get; private set; }

		public string ComponentVersionLabel
		{
			// GetLines reads the backing field rather than this getter. When it is null, the drawn
			// label is built from the signer's ApplicationName instead of this default text.
			get => this.componentVersionLabel ?? "GemBox.Pdf version: ";
			set
			{
				if (this.ComponentVersionLabel != value)
					this.OnChanged();

				this.componentVersionLabel = value;
			}
		}

		public bool IncludeComponentVersion
		{
			get => this.includeComponentVersion;
			set
			{
				if (this.IncludeComponentVersion != value)
					this.OnChanged();

				this.includeComponentVersion = value;
			}
		}

		public bool IncludeLabels
		{
			get => this.includeLabels;
			set
			{
				if (this.IncludeLabels != value)
					this.OnChanged();

				this.includeLabels = value;
			}
		}

		public bool ShrinkTextOnOverflow
		{
			get => this.shrinkTextOnOverflow;
			set
			{
				if (this.ShrinkTextOnOverflow != value)
					this.OnChanged();

				this.shrinkTextOnOverflow = value;
			}
		}

		public double LineHeight
		{
			get => this.lineHeight;
			set
			{
				// Zero is accepted; only negative values throw.
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value), "Argument is less than zero.");

				if (this.LineHeight != value)
					this.OnChanged();

				this.lineHeight = value;
			}
		}

		public double MaxTextWidth
		{
			get => this.maxTextWidth;
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value), "Argument is less than zero.");

				if (this.MaxTextWidth != value)
					this.OnChanged();

				this.maxTextWidth = value;
			}
		}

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

		public double BorderWidth
		{
			get => this.BorderWidthCore;
			set => this.BorderWidthCore = value;
		}

		public PdfBorderStyle BorderStyle
		{
			get => this.BorderStyleCore;
			set => this.BorderStyleCore = value;
		}

		public PdfLineDashPattern BorderDashPattern
		{
			get => this.BorderDashPatternCore;
			set => this.BorderDashPatternCore = value;
		}

		public PdfColor? BorderColor
		{
			get => this.BorderColorCore;
			set => this.BorderColorCore = value;
		}

		public PdfColor? BackgroundColor
		{
			get => this.BackgroundColorCore;
			set => this.BackgroundColorCore = value;
		}

		public PdfColor FontColor
		{
			get => this.FontColorCore;
			set => this.FontColorCore = value;
		}

		public double FontSize
		{
			get => this.FontSizeCore;
			set => this.FontSizeCore = value;
		}

		public PdfFontFace FontFace
		{
			get => this.FontFaceCore;
			set => this.FontFaceCore = value;
		}

		public PdfFont Font
		{
			get => this.FontCore;
			set => this.FontCore = value;
		}

		public PdfFontFamily FontFamily
		{
			get => this.FontFace.Family;
			set => this.FontFace = this.FontFace.SetFamily(value ?? throw new ArgumentNullException(nameof(value)));
		}

		public PdfFontStyle FontStyle
		{
			get => this.FontFace.Style;
			set => this.FontFace = this.FontFace.SetStyle(value);
		}

		public PdfFontWeight FontWeight
		{
			get => this.FontFace.Weight;
			set => this.FontFace = this.FontFace.SetWeight(value);
		}

		public PdfFontStretch FontStretch
		{
			get => this.FontFace.Stretch;
			set => this.FontFace = this.FontFace.SetStretch(value);
		}

		public PdfTextAlignment TextAlignment
		{
			get => this.TextAlignmentCore;
			set => this.TextAlignmentCore = value;
		}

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

		public double TextExtent
		{
			get => this.textExtent;
			set
			{
				if (this.TextExtent != value)
				{
					// The range check runs only when the value changes, so reassigning the current
					// value never throws.
					if (value < 0 || value > 1)
						throw new ArgumentOutOfRangeException(nameof(value), Messages.ArgumentOutOfRange(0, 1));

					this.OnChanged();
				}

				this.textExtent = value;
			}
		}

		public PdfPoint TextBoundsAlignment
		{
			get => this.textBoundsAlignment;
			set
			{
				if (this.TextBoundsAlignment != value)
				{
					// Both coordinates must lie in [0, 1]. The default (0, 1) passes, while (1.2,
					// 0) throws.
					if (value.X < 0 || value.X > 1 || value.Y < 0 || value.Y > 1)
						throw new ArgumentOutOfRangeException(nameof(value), Messages.ArgumentOutOfRange(0, 1));

					this.OnChanged();
				}

				this.textBoundsAlignment = value;
			}
		}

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

		public bool IconScaleProportional
		{
			get => this.iconScaleProportional;
			set
			{
				if (this.IconScaleProportional != value)
					this.OnChanged();

				this.iconScaleProportional = value;
			}
		}

		public PdfPoint IconAlignment
		{
			get => this.iconAlignment;
			set
			{
				if (this.IconAlignment != value)
				{
					if (value.X < 0 || value.X > 1 || value.Y < 0 || value.Y > 1)
						throw new ArgumentOutOfRangeException(nameof(value), Messages.ArgumentOutOfRange(0, 1));

					this.OnChanged();
				}

				this.iconAlignment = value;
			}
		}

		public PdfForm BackgroundLayer
		{
			// Without an explicit layer, this reads the n0 form out of the stored appearance,
			// which can be null if no such nesting exists.
			get => this.backgroundLayer ?? this.GetLayer(n0Name, out var _);
			set
			{
				if (this.backgroundLayer != value)
				{
					if (value != null)
					{
						// The box must start at the origin and match the annotation size under
						// PdfDoubleComparer. For bounds of 200×50, a box (0, 0, 200, 50) is
						// accepted, while (10, 0, 200, 50) or (0, 0, 100, 50) throws.
						var rect = (PdfRect)value.BoundingBox;
						var bounds = (PdfRect)this.Annotation.Bounds;
						if (!PdfDoubleComparer.Default.Equals(rect.Left, 0) || !PdfDoubleComparer.Default.Equals(rect.Bottom, 0) ||
							!PdfDoubleComparer.Default.Equals(rect.Width, bounds.Width) || !PdfDoubleComparer.Default.Equals(rect.Height, bounds.Height))
							throw new ArgumentException("Form's bounding box must have a default origin (left and bottom must be zero) and size equal to the size of the signature field bounds.", nameof(value));
					}

					this.OnChanged();
				}

				this.backgroundLayer = value;
			}
		}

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

		public PdfForm SignatureLayer
		{
			// n2 is read only once the field has a value, matching CreateSecondLevel, which paints
			// n2 only in that case.
			get => this.signatureLayer ??
				(this.field.Value != null ? this.GetLayer(n2Name, out var _) : null);
			set
			{
				if (this.signatureLayer != value)
				{
					if (value != null)
					{
						// The same origin-and-size rule as BackgroundLayer applies here.
						var rect = (PdfRect)value.BoundingBox;
						var bounds = (PdfRect)this.Annotation.Bounds;
						if (!PdfDoubleComparer.Default.Equals(rect.Left, 0) || !PdfDoubleComparer.Default.Equals(rect.Bottom, 0) ||
							!PdfDoubleComparer.Default.Equals(rect.Width, bounds.Width) || !PdfDoubleComparer.Default.Equals(rect.Height, bounds.Height))
							throw new ArgumentException("Form's bounding box must have a default origin (left and bottom must be zero) and size equal to the size of the signature field bounds.", nameof(value));
					}

					this.OnChanged();
				}

				this.signatureLayer = value;
			}
		}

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

		#endregion


		#region Public and internal methods		

		/// <summary>
		/// Renders with the given signer, supplying the fallback name, reason, location, date and
		/// version for the text lines.
		/// </summary>
		public void Update(PdfSigner signer)
		{
			this.UpdateCore(signer);
		}

		private void UpdateCore(PdfSigner signer)
		{
			// Clearing first means a hidden field ends up with no normal appearance at all.
			this.Clear();

			if (this.IsVisible)
			{
				var document = this.Document;
				var bounds = this.Annotation.Bounds;
				// The form size is the bounds size transformed by the normalized rotation. For
				// example, 200×50 bounds rotated by 90 give a 50×200 form, and the transform set
				// below rotates it back into the bounds.
				var normalizedRotate = PdfMatrix.GetNormalizedRotate(this.Orientation);
				var size = PdfSize.GetTransformedSize(bounds.Size, normalizedRotate, 1);
				// Without a signer, no FRM/n nesting is built, so GetLayer cannot find n0 or n2 in
				// the result and returns null.
				var topLevel = signer == null ? this.backgroundLayer ?? CreateLayer0(document, size) : this.CreateTopLevel(document, size, signer);
				topLevel.Transform = PdfMatrix.GetCounterclockwiseRotateTransform(normalizedRotate, bounds);

				this.Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.Empty, topLevel);
			}
		}

		private protected override void UpdateCore()
		{
			var form = this.field.Form;
			// A signer is used only when this field is the form's pending signature field and the
			// pending signer is a PdfSigner; otherwise the appearance is rebuilt without one.
			this.UpdateCore(form?.PendingSignatureField == this.field ? form.PendingSigner as PdfSigner : null);
		}

		#endregion


		#region Private methods

		/// <summary>
		/// Looks up the normal appearance, then its FRM resource, then the named resource inside
		/// FRM. It then confirms each form is actually painted by finding its form element in the
		/// parent's content. Any missing step returns null, leaving layerContentElement null.
		/// </summary>
		private PdfForm GetLayer(PdfName name, out PdfFormContent layerContentElement)
		{
			layerContentElement = null;

			var topLevel = this.Get(PdfAppearanceTrigger.Normal, PdfAppearanceState.Empty);
			if (topLevel == null)
				return null;

			string _;
			if (!(topLevel.Resources?.ExternalObjects.Get(FRMName, out _) is PdfForm frmForm))
				return null;

			if (!(frmForm.Resources?.ExternalObjects.Get(name, out _) is PdfForm nForm))
				return null;

			// Uses the already parsed content when present; otherwise the content is loaded in the
			// context of the field's page.
			var topLevelContent = (PdfFormContent)(topLevel.Content ?? topLevel.GetContent(this.field.Page)).Elements.All().FirstOrDefault(e =>
				e.ElementType == PdfContentElementType.Form && ((PdfFormContent)e).Form == frmForm);
			if (topLevelContent == null)
				return null;

			var secondaryLevelContent = (PdfFormContent)topLevelContent.Content.Elements.All().FirstOrDefault(e =>
				e.ElementType == PdfContentElementType.Form && ((PdfFormContent)e).Form == nForm);
			if (secondaryLevelContent == null)
				return null;

			layerContentElement = secondaryLevelContent;
			return nForm;
		}

		public override string ToString()
		{
			// Shows the n2 text layer once signed and the n0 background before that; an empty
			// string is returned when the layer can't be found.
			this.GetLayer(this.field.Value != null ? n2Name : n0Name, out var content);
			return content != null ? content.Content.ToString() : string.Empty;
		}

		private void Reset()
		{
			this.nameLabel = "Digitally signed by ";
			this.name = null;
			this.distinguishedNameLabel = "DN: ";
			this.distinguishedName = null;
			this.reasonLabel = "Reason: ";
			this.reason = null;
			this.locationLabel = "Location: ";
			this.location = null;
			this.dateLabel = "Date: ";
			this.date = null;
			// A null format uses DateTimeOffset's default formatting in GetLines.
			this.dateFormat = null;
			this.dateFormatProvider = null;

			this.componentVersionLabel = null;
			this.includeComponentVersion = false;
			this.includeLabels = true;
			this.lineHeight = 11.56;

			// X and Y become the first two components of the padding Thickness passed to
			// DrawTextAndIcon in CreateLayer2.
			this.position = new PdfPoint(1.66, 0);

			this.textPlacement = PdfTextPlacement.TextOnly;
			this.textExtent = 0.5;
			// (0, 1) is passed twice to DrawTextAndIcon as the alignment of the text block.
			this.textBoundsAlignment = new PdfPoint(0, 1);

			this.icon = null;
			this.iconScaleCondition = PdfScaleCondition.Always;
			this.iconScaleProportional = true;
			this.iconAlignment = PdfIconFit.CenterAlignment;

			this.signatureValidLayer = null;
			// Identity transforms paint user layers at the form origin unless changed.
			this.signatureValidLayerTransform = PdfMatrix.Identity;

			this.signatureInvalidLayer = null;
			this.signatureInvalidLayerTransform = PdfMatrix.Identity;

			this.validityTextLayer = null;
			this.validityTextLayerTransform = PdfMatrix.Identity;
		}

		/// <summary>
		/// The label is prefixed only when labels are on and the label is non-empty, and a trailing
		/// space is always appended. For example, ("Reason: ", "Approval") gives "Reason: Approval
		/// ", while with IncludeLabels false it gives "Approval ".
		/// </summary>
		private string GetLine(string label, string value)
			=> (this.IncludeLabels && !string.IsNullOrEmpty(label) ? label + value : value) + " ";

		private IList<string> GetLines(PdfSigner signer, out string dateLine)
		{
			dateLine = null;

			var lines = new List<string>();

			// Precedence is the explicit value, then the signature value, then the signer. Values
			// are trimmed, so whitespace-only entries produce no line.
			var name = (this.Name ?? signer?.Name)?.Trim();
			if (!string.IsNullOrEmpty(name))
				lines.Add(this.GetLine(this.NameLabel, name));

			var distinguishedName = (this.DistinguishedName ?? signer?.DistinguishedName)?.Trim();
			if (!string.IsNullOrEmpty(distinguishedName))
				lines.Add(this.GetLine(this.DistinguishedNameLabel, distinguishedName));

			var reason = (this.Reason ?? signer?.Reason)?.Trim();
			if (!string.IsNullOrEmpty(reason))
				lines.Add(this.GetLine(this.ReasonLabel, reason));

			var location = (this.Location ?? signer?.Location)?.Trim();
			if (!string.IsNullOrEmpty(location))
				lines.Add(this.GetLine(this.LocationLabel, location));

			// Empty string means that the DateFormat and DateFormatProvider should be ignored and hence the date won't be displayed, ever.
			if (this.DateFormat != string.Empty)
			{
				var date = this.Date ?? signer?.Date;
				if (date != null)
				{
					// A null DateFormat or DateFormatProvider falls back to DateTimeOffset's
					// default format and current culture.
					var dateString = date.Value.ToString(this.DateFormat, this.DateFormatProvider);
					// The date line is also returned separately so CreateSignatureText can record
					// whether a date is shown.
					dateLine = this.GetLine(this.DateLabel, dateString);
					lines.Add(dateLine);
				}
			}

			if (this.IncludeComponentVersion)
			{
				// The label is the explicit backing field, or else the signer's ApplicationName
				// (or "GemBox.Pdf") followed by " version: ". The value is the signer's
				// ApplicationVersion, or else ComponentInfo.Version.
				lines.Add(this.GetLine(this.componentVersionLabel ?? ((signer?.ApplicationName ?? "GemBox.Pdf") + " version: "),
					signer?.ApplicationVersion ?? ComponentInfo.Version));
			}

			return lines;
		}

		private PdfForm CreateTopLevel(PdfDocument document, PdfSize size, PdfSigner signer)
		{
			using (var context = OpenNewForm(document, size, out var topLevel, out var resources))
			{
				// The top level holds one painted form, registered as FRM, which wraps all the
				// numbered layers.
				PaintLayer(context, resources, FRMName, this.CreateSecondLevel(document, size, signer));

				return topLevel;
			}
		}

		private PdfForm CreateSecondLevel(PdfDocument document, PdfSize size, PdfSigner signer)
		{
			using (var context = OpenNewForm(document, size, out var secondLevel, out var resources))
			{
				// n0 is always painted and painted first, so every later layer draws over it.
				PaintLayer(context, resources, n0Name, this.backgroundLayer ?? CreateLayer0(document, size));

				// The signature layers are added only after the field holds a signature value; an
				// unsigned field gets just n0.
				if (this.field.Value != null)
				{
					// n1, n3 and n4 are painted only when supplied, each with its own transform,
					// while n2 is always generated when not supplied.
					if (this.signatureValidLayer != null)
						PaintLayer(context, resources, n1Name, this.signatureValidLayer, this.signatureValidLayerTransform);

					PaintLayer(context, resources, n2Name, this.signatureLayer ?? this.CreateLayer2(document, size, signer));

					if (this.signatureInvalidLayer != null)
						PaintLayer(context, resources, n3Name, this.signatureInvalidLayer, this.signatureInvalidLayerTransform);

					if (this.validityTextLayer != null)
						PaintLayer(context, resources, n4Name, this.validityTextLayer, this.validityTextLayerTransform);
				}

				return secondLevel;
			}
		}

		private PdfForm CreateLayer0(PdfDocument document, PdfSize size)
		{
			var backgroundColor = this.BackgroundColor;
			var borderWidth = this.BorderWidth;
			var borderStyle = this.BorderStyle;
			var borderColor = this.BorderColor;

			// Only a visible background or border triggers drawing. Inset and Beveled borders draw
			// even without a border color. For example, width 1 with a Solid style and no color
			// falls through to the blank form.
			if (backgroundColor != null ||
				borderWidth > 0 && (borderStyle == PdfBorderStyle.Inset || borderStyle == PdfBorderStyle.Beveled || borderColor != null))
			{
				var topLevel = new PdfForm(document, size);
				var content = topLevel.Content;

				content.BeginEdit();

				PdfAppearance.DrawBackground(content, size, backgroundColor, this.FillOpacityCore);

				PdfAppearance.DrawBorder(content, size, borderColor, borderWidth,
					borderStyle, this.BorderDashPattern, this.StrokeOpacityCore, backgroundColor ?? PdfColors.White);

				content.EndEdit();

				return topLevel;
			}

			using (var context = OpenNewForm(document, size, out var topLevel, out var resources))
			{
				// The blank form still exists so n0 can be registered and painted; it carries only
				// this marker comment.
				context.Comment(" DSBlank");

				return topLevel;
			}
		}

		private PdfForm CreateLayer2(PdfDocument document, PdfSize size, PdfSigner signer)
		{
			var icon = this.Icon;

			var topLevel = new PdfForm(document, size);
			var content = topLevel.Content;
			content.BeginEdit();

			var textPlacement = this.TextPlacement;

			// IconOnly skips building text. Text can still be null when no lines exist, and
			// CoerceTextPlacement adjusts the placement to whatever of text and icon is present.
			using (var text = textPlacement == PdfTextPlacement.IconOnly ? null : this.CreateSignatureText(signer))
			{
				textPlacement = PdfAppearance.CoerceTextPlacement(textPlacement, text, icon);

				PdfAppearance.DrawTextAndIcon(content, size, text, icon, textPlacement,
					icon == null ? double.NaN : this.TextExtent, this.GetBorderPadding(), false,
					new Thickness(this.position.X, this.position.Y, 0, 0),
					this.FontSize == 0 ? PdfScaleCondition.Always : this.ShrinkTextOnOverflow ? PdfScaleCondition.ContentIsBigger : PdfScaleCondition.Never, true,
					this.TextBoundsAlignment, this.TextBoundsAlignment, default(PdfPoint), default(Thickness),
					this.IconScaleCondition, this.IconScaleProportional, this.IconAlignment, this.IconAlignment, default(PdfPoint));
			}

			content.EndEdit();

			return topLevel;
		}

		private PdfFormattedText CreateSignatureText(PdfSigner signer)
		{
			var lines = this.GetLines(signer, out var dateLine);
			if (lines.Count == 0)
				return null;

			// This is set only when at least one line exists; an empty result returns before
			// reaching here.
			this.IsDateVisible = dateLine != null;

			var result = new PdfFormattedText();
			// The font, size and color come from the shared text settings of the base appearance.
			this.Text.InitializeFormattedText(result);
			result.LineHeight = this.LineHeight;
			result.MaxTextWidth = this.MaxTextWidth;
			result.TextAlignment = this.TextAlignment;

			// Every line but the last ends with a line break, so no empty trailing line is added.
			for (var i = 0; i < lines.Count - 1; i++)
				result.AppendLine(lines[i]);

			result.Append(lines[lines.Count - 1]);

			return result;
		}

		private static IPdfContentContext OpenNewForm(PdfDocument document, PdfSize size, out PdfForm form, out PdfContentResources resources)
		{
			form = new PdfForm(document, size);
			resources = form.Resources;

			// Callers wrap the returned context in using, so its content is finished when
			// disposed, before the form is returned.
			return PdfContentProviderHelper.OpenContentWriter(form);
		}

		private static void PaintLayer(IPdfContentContext context, PdfContentResources resources, PdfName layerName, PdfForm layer, PdfMatrix transform = default(PdfMatrix))
		{
			// Saving and restoring around each layer keeps its transform from affecting the layers
			// painted after it.
			context.SaveGraphicsState();

			// The identity case still writes an explicit transform operator, with the values 1, 0,
			// 0, 1, 0, 0.
			if (transform.IsIdentity)
				context.ConcatTransform(1, 0, 0, 1, 0, 0);
			else
				context.ConcatTransform(transform.m11, transform.m12, transform.m21, transform.m22, transform.offsetX, transform.offsetY);

			// The layer is registered under this name so the content refers to it by name, and
			// GetLayer later finds it by the same name.
			resources.ExternalObjects.Add(layerName, layer);
			context.Paint(layer);

			context.RestoreGraphicsState();
		}

		#endregion
	}
}
