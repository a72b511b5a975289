/*
 * Keeps an annotation's PDF dictionary in step with its styling properties and rebuilds its
 * appearance streams when they change. Most setters compare the new value with the one read back
 * from the dictionary, write the entry, drop a sub-dictionary or array once it is back to
 * defaults, and then call MarkDirty. MarkDirty makes this instance the document's single pending
 * annotation, first repainting any annotation that was pending before, unless updates are
 * suspended. UpdateAppearance later either calls the subclass's Paint or clears the appearance
 * dictionary. The static helpers draw the border, the clip region, the icon and the caption for
 * use from Paint.
 */
#pragma warning disable CSE0002
using System;
using System.Collections.Generic;

internal abstract partial class AnnotationBase2
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly Utf8Sequence AnnotationTypeName = Utf8Sequence.Intern(ResourceStrings.GetString(-1865088746));


	/// <summary>
	/// Each key descriptor pairs a dictionary key name with the PDF object type it must hold, a
	/// numeric tag, the PDF version that introduced it and whether it is required; every accessor
	/// below reads or writes through one of these.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor AppearanceKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088743), PdfObjectType2.Dictionary, 391, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor AppearanceStateKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088768), PdfObjectType2.Name, 392, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor BorderKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088649), PdfObjectType2.Array, 392, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ColorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865220367), PdfObjectType2.Array, 392, PdfVersion.PDF_1_1, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor InteriorColorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864924424), PdfObjectType2.Array, 406, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

	/// <summary>
	/// The stroke opacity, fill opacity and blend mode keys are marked PDF 2.0, unlike the border
	/// and color keys above them.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor StrokeOpacityKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865313598), PdfObjectType2.Number, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor FillOpacityKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088646), PdfObjectType2.Number, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor BlendModeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864924516), PdfObjectType2.Name, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor BorderStyleKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088671), PdfObjectType2.Dictionary, 394, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor BorderEffectKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088664), PdfObjectType2.Dictionary, 395, PdfVersion.PDF_1_5, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor WidgetKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088673), PdfObjectType2.Dictionary, 416, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor ContentsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088698), PdfObjectType2.String, 442, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor ObjectOrderKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222330), PdfObjectType2.Number, 442, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	/// <summary>
	/// Every lookup indexes this array with a cast AppearanceState, so the element order must match
	/// that enum's numeric values; the first element is the only required one.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor[] AppearanceKeys = { new PdfKeyDescriptor(ResourceStrings.GetString(-1865222337), PdfObjectType2.Dictionary | PdfObjectType2.Stream, 397, PdfVersion.PDF_1_0, PdfRequirement.Required, null), new PdfKeyDescriptor(ResourceStrings.GetString(-1865222237), PdfObjectType2.Dictionary | PdfObjectType2.Stream, 397, PdfVersion.PDF_1_0, PdfRequirement.Optional, null), new PdfKeyDescriptor(ResourceStrings.GetString(-1865223779), PdfObjectType2.Dictionary | PdfObjectType2.Stream, 397, PdfVersion.PDF_1_0, PdfRequirement.Optional, null) };

	/// <summary>
	/// Created lazily by GetAppearanceCache and then reused, so every font, fill and text setting
	/// goes through one instance per annotation.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AppearanceCache appearanceCache;

	/// <summary>
	/// Set by SuspendUpdates and cleared by ResumeUpdates; while it is true MarkDirty does not
	/// register this annotation as pending, and UpdateAppearance repaints only when forced.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool updatesSuspended;

	/// <summary>
	/// Set once by MarkDirty, so later changes do not register the annotation again; it is cleared
	/// when a repaint runs or when ResumeUpdates is called with update false.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isDirty;

	/// <summary>
	/// Called from UpdateAppearance to rebuild the appearance once a change has been recorded;
	/// subclasses build their shapes with the static drawing helpers.
	/// </summary>
	private protected abstract void Paint();

	private protected AnnotationBase2(PdfDictionary dictionary)
	{
		// Every getter and setter reads and writes this dictionary, so the wrapper holds no copy
		// of the values it exposes.
		this.annotationDictionary = dictionary;
	}

	private protected bool IsDirty()
	{
		return this.isDirty;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected PdfDocument2 PageContext
	{
		get
		{
			// Returns null when the dictionary has no container; MarkDirty and UpdateAppearance
			// dereference the result without a check, so the annotation must be attached to a
			// document before a setter changes any value.
			return (PdfDocument2) this.annotationDictionary.Container?.Owner;
		}
	}


	internal Annotation GetPage()
	{
		// The cast throws if the dictionary's owner is not an Annotation.
		return (Annotation) this.annotationDictionary.Owner;
	}
	internal bool IsHidden()
	{
		// Returns true when the owner's flags are not suppressed; UpdateAppearance calls Paint
		// only when this returns true.
		return !this.GetPage().GetFlags().IsSuppressed();
	}
	private protected AppearanceCache GetAppearanceCache()
	{
		// The cache receives PageContext as it is at first access, so it is bound to the document
		// that owns the annotation at that time.
		return this.appearanceCache ?? (this.appearanceCache = new AppearanceCache(this.PageContext, this));
	}


	internal virtual FontDescriptor3 CreateFallbackAppearance()
	{
		return FontRegistry.GetFont(ResourceStrings.GetString(-1865300480));
	}
	internal static double GetDefaultWidth()
	{
		return 0.0;
	}
	internal virtual void SetContents(ByteSequence contents)
	{
		// Unlike the styling setters, this writes straight through and does not call MarkDirty, so
		// the appearance stream is not rebuilt.
		this.annotationDictionary.SetInheritableValue(ContentsKey, contents);
	}
	internal virtual void SetObjectOrder(int? order)
	{
		// A null order passes null instead of a number; this setter does not mark the appearance
		// dirty either.
		this.annotationDictionary.SetInheritableValue(ObjectOrderKey, (order != null) ? CachedNumber.FromInt32(order.Value) : null);
	}


	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected ValueSet BorderValue
	{
		set
		{
			this.annotationDictionary.SetInheritableValue(BorderKey, value?.Source.Bind(true));
		}
	}
	private protected void SetColorArray(PdfArray colors)
	{
		this.annotationDictionary.SetInheritableValue(ColorKey, colors?.Bind(true));
	}
	private protected void SetInteriorColorArray(PdfArray colors)
	{
		this.annotationDictionary.SetInheritableValue(InteriorColorKey, colors?.Bind(true));
	}
	private protected ColorValue4? GetColor()
	{
		return ColorValue4.FromComponents(this.GetColorArray());
	}
	private protected void SetColor(ColorValue4? color)
	{
		// The write and MarkDirty happen only on a real change; a null color passes a null array,
		// which clears the color.
		if (color != this.GetColor())
		{
			this.SetColorArray(color?.ToArray());
			this.MarkDirty();
		}
	}
	private protected ColorValue4? GetInteriorColor()
	{
		return ColorValue4.FromComponents(this.GetInteriorColorArray());
	}
	private protected void SetInteriorColor(ColorValue4? color)
	{
		if (color != this.GetInteriorColor())
		{
			this.SetInteriorColorArray(color?.ToArray());
			this.MarkDirty();
		}
	}
	private protected void SetStrokeOpacity(double opacity)
	{
		if (opacity != this.GetStrokeOpacity())
		{
			// The stroke value is stored only when it differs from the fill opacity, so a missing
			// stroke entry stands for the fill value. With fill 0.5, setting stroke to 0.5 writes
			// null and setting it to 0.3 writes 0.3.
			this.annotationDictionary.SetInheritableValue(StrokeOpacityKey, (opacity != this.GetFillOpacity()) ? NumericObject.Create(opacity) : null);
			this.MarkDirty();
		}
	}
	private protected void SetFillOpacity(double opacity)
	{
		// The old fill value is read first because it may have to be pinned as the stroke value
		// below.
		double fillOpacity = this.GetFillOpacity();

		if (opacity != fillOpacity)
		{
			// A fill of 1.0 writes null, so the default is never stored.
			this.annotationDictionary.SetInheritableValue(FillOpacityKey, (opacity != 1.0) ? NumericObject.Create(opacity) : null);

			// If no stroke entry exists, the stroke was following the fill, so the old fill is
			// written as the stroke. Changing the fill then leaves the stroke unchanged: with fill
			// 1.0 and no stroke entry, setting fill to 0.5 stores fill 0.5 and stroke 1.0. An
			// existing stroke entry that now equals the fill is removed instead.
			if (this.annotationDictionary.ContainsKey(StrokeOpacityKey.GetKey()))
			{
				if (this.GetStrokeOpacity() == opacity)
					this.annotationDictionary.Remove(StrokeOpacityKey.GetKey());
			}
			else
			{
				this.annotationDictionary.Add(StrokeOpacityKey.GetKey(), NumericObject.Create(fillOpacity));
			}

			this.MarkDirty();
		}
	}
	private protected void SetBlendMode(Utf8Sequence blendMode)
	{
		// Null-aware comparison: with a null argument it counts as a change only if a blend mode
		// is currently set, so setting null twice writes only once.
		if ((blendMode != null) ? !blendMode.Equals(this.GetBlendMode()) : this.GetBlendMode() != null)
		{
			this.annotationDictionary.SetInheritableValue(BlendModeKey, blendMode);
			this.MarkDirty();
		}
	}
	internal bool TryGetStyle(out BrushSpec style)
	{
		// Looks up a brush by the current blend mode name and reports whether one was found.
		return BrushFactory.TryGetBrush(this.GetBlendMode(), out style);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PdfBorderStyleDictionary BorderStyle
	{
		set
		{
			// Assigning null is how the setters below drop the border style dictionary once it
			// holds only defaults; the border effect and widget dictionaries are dropped the same
			// way.
			this.annotationDictionary.SetInheritableValue(BorderStyleKey, value?.GetPdfObject().Bind(true));
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PdfBorderEffectDictionary BorderEffect
	{
		set
		{
			this.annotationDictionary.SetInheritableValue(BorderEffectKey, value?.GetPdfObject().Bind(true));
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PdfWidgetDictionary WidgetDictionary
	{
		set
		{
			this.annotationDictionary.SetInheritableValue(WidgetKey, value?.GetPdfObject().Bind(true));
		}
	}
	private protected double GetBorderWidth()
	{
		// The width is the first component of the border array and is 0 when no array is present.
		return (this.BorderValue != null) ? this.BorderValue.GetFirstComponent() : 0.0;
	}
	private protected void SetBorderWidth(double width)
	{
		// A width other than 0 creates the array if needed. Setting the width back to 0 removes
		// the whole array once all its components are at their defaults, so no default array is
		// written.
		if (width != this.GetBorderWidth())
		{
			ValueSet borderValue = this.GetOrCreateBorderValue();
			borderValue.SetFirstComponent(width);

			if (width == 0.0 && borderValue.IsDefault())
				this.BorderValue = null;

			this.MarkDirty();
		}
	}

	private protected double GetBorderRadius()
	{
		// The radius is the second component of the border array and is 0 when no array is
		// present.
		return (this.BorderValue != null) ? this.BorderValue.GetSecondComponent() : 0.0;
	}
	private protected void SetBorderRadius(double radius)
	{
		if (radius != this.GetBorderRadius())
		{
			ValueSet borderValue = this.GetOrCreateBorderValue();
			borderValue.SetSecondComponent(radius);

			if (radius == 0.0 && borderValue.IsDefault())
				this.BorderValue = null;

			this.MarkDirty();
		}
	}


	internal double GetBorderThickness()
	{
		// The style dictionary takes precedence. Without one, the value comes from the third
		// component of the border array, and it is 1.0 when neither exists.
		PdfBorderStyleDictionary border = this.BorderStyle;

		if (border == null)
			return (this.BorderValue != null) ? this.BorderValue.GetThirdComponent() : 1.0;

		return border.GetWidth();
	}
	private protected void SetBorderThickness(double thickness)
	{
		// Negative thicknesses throw before any comparison or write; 0 is accepted.
		if (thickness < 0.0)
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865088691), thickness, ResourceStrings.GetString(-1864961970));

		if (thickness != this.GetBorderThickness())
		{
			// The thickness is written to both the style dictionary and the border array so that
			// both forms agree. Setting 3 stores 3 in both; setting 1 again removes each of them
			// that is now entirely default.
			PdfBorderStyleDictionary border = this.GetOrCreateBorderStyle();
			border.SetWidth(thickness);

			ValueSet borderValue = this.GetOrCreateBorderValue();
			borderValue.SetThirdComponent(thickness);

			if (thickness == 1)
			{
				// Reset default values.
				if (border.IsDefault()) this.BorderStyle = null;
				if (borderValue.IsDefault()) this.BorderValue = null;
			}

			this.MarkDirty();
		}
	}
	internal BorderDashStyle GetBorderDashStyle()
	{
		// Without a style dictionary the style is derived from the border array: an empty dash
		// component, or no array at all, gives Solid, and any dash pattern gives Dashed.
		BorderDashStyle? style = this.BorderStyle?.GetDashStyle();

		if (style == null)
			return (this.BorderValue?.GetFourthComponent() ?? DashKind.Empty) == DashKind.Empty ? BorderDashStyle.Solid : BorderDashStyle.Dashed;

		return style.Value;
	}
	private protected void SetBorderDashStyle(BorderDashStyle style)
	{
		if (style != this.GetBorderDashStyle())
		{
			PdfBorderStyleDictionary border = this.GetOrCreateBorderStyle();
			// Solid is written as null only when the border array carries no dash. If the array
			// has a dash, Solid must be stored explicitly, or the getter would derive Dashed from
			// the array.
			border.SetDashStyle((style != BorderDashStyle.Solid || (this.BorderValue?.GetFourthComponent() ?? DashKind.Empty) != DashKind.Empty) ? style : default(BorderDashStyle?));

			// Reset default values.
			if (style == BorderDashStyle.Solid && border.IsDefault()) this.BorderStyle = null;

			this.MarkDirty();
		}
	}

	private protected Weights GetBorderCap()
	{
		PdfBorderStyleDictionary border = this.BorderStyle;
		// The dash pattern comes from the style dictionary when one exists, otherwise from the
		// border array's fourth component, and is empty when neither is present.
		return (border == null) ? (this.BorderValue?.GetFourthComponent() ?? DashKind.Empty) : border.GetDashPattern();
	}

	private protected void SetBorderCap(Weights cap)
	{
		if (cap != this.GetBorderCap())
		{
			PdfBorderStyleDictionary border = this.GetOrCreateBorderStyle();
			// The pattern is written to both the style dictionary and the border array, and each
			// one is dropped separately when it returns to its defaults.
			border.SetDashPattern(cap);

			// Reset default values.
			if (border.IsDefault()) this.BorderStyle = null;

			ValueSet borderValue = this.GetOrCreateBorderValue();
			borderValue.SetFourthComponent(cap);

			// Reset default values.
			if (cap == DashKind.Empty && borderValue.IsDefault())
				this.BorderValue = null;

			this.MarkDirty();
		}
	}
	private protected bool GetBorderEffectEnabled()
	{
		// Defaults to disabled when there is no border effect dictionary.
		return this.BorderEffect?.GetEnabled() ?? false;
	}
	private protected void SetBorderEffectEnabled(bool enabled)
	{
		if (enabled != this.GetBorderEffectEnabled())
		{
			PdfBorderEffectDictionary padding = this.GetOrCreateBorderEffect();
			padding.SetEnabled(enabled);

			// Reset padding.
			if (!enabled && padding.IsDefault()) this.BorderEffect = null;

			this.MarkDirty();
		}
	}
	private protected double GetBorderEffectIntensity()
	{
		// Defaults to 0 when there is no border effect dictionary.
		return this.BorderEffect?.GetIntensity() ?? 0.0;
	}
	private protected void SetBorderEffectIntensity(double intensity)
	{
		if (intensity != this.GetBorderEffectIntensity())
		{
			PdfBorderEffectDictionary padding = this.GetOrCreateBorderEffect();
			padding.SetIntensity(intensity);

			// Reset default values.
			if (intensity == 0.0 && padding.IsDefault()) this.BorderEffect = null;

			this.MarkDirty();
		}
	}

	private protected int GetRotation()
	{
		// Defaults to 0 when there is no widget dictionary.
		return this.WidgetDictionary?.GetRotation() ?? 0;
	}

	private protected void SetRotation(int rotation)
	{
		if (rotation != this.GetRotation())
		{
			// Checked only after the comparison, so setting the current value never throws. 270
			// and -90 pass, because -90 % 90 is 0, while 45 throws.
			if (rotation % 90 != 0)
				throw new ArgumentException(ErrorMessages2.InvalidRotation(90), ResourceStrings.GetString(-1865088590));

			PdfWidgetDictionary widget = this.GetOrCreateWidget();
			widget.SetRotation(rotation);

			// Reset default values.
			if (rotation == 0 && widget.IsTextOnly()) this.WidgetDictionary = null;

			this.MarkDirty();
		}
	}

	private protected ColorValue4? GetBorderColor()
	{
		// Returns null when there is no widget dictionary, which GetBorderInset treats as having
		// no border.
		return this.WidgetDictionary?.GetBorderColor();
	}

	private protected void SetBorderColor(ColorValue4? color)
	{
		if (color != this.GetBorderColor())
		{
			PdfWidgetDictionary widget = this.GetOrCreateWidget();
			widget.SetBorderColor(color);

			// Reset default values.
			if (color == null && widget.IsTextOnly()) this.WidgetDictionary = null;

			this.MarkDirty();
		}
	}

	private protected ColorValue4? GetBackgroundColor()
	{
		return this.WidgetDictionary?.GetBackgroundColor();
	}

	private protected void SetBackgroundColor(ColorValue4? color)
	{
		if (color != this.GetBackgroundColor())
		{
			PdfWidgetDictionary widget = this.GetOrCreateWidget();
			widget.SetBackgroundColor(color);

			// Reset default values.
			if (color == null && widget.IsTextOnly()) this.WidgetDictionary = null;

			this.MarkDirty();
		}
	}

	private protected ByteSequence GetStateCaption(AppearanceState state)
	{
		return this.WidgetDictionary?.GetCaption(state);
	}


	private protected void SetStateCaption(AppearanceState state, ByteSequence caption)
	{
		// The default equality comparer handles null on either side, so clearing an absent caption
		// does nothing.
		if (!EqualityComparer<ByteSequence>.Default.Equals(caption, this.GetStateCaption(state)))
		{
			PdfWidgetDictionary widget = this.GetOrCreateWidget();
			widget.SetCaption(state, caption);

			// Reset default values.
			if (caption == null && widget.IsTextOnly()) this.WidgetDictionary = null;

			this.MarkDirty();
		}
	}

	private protected FormXObject GetStateIcon(AppearanceState state)
	{
		return this.WidgetDictionary?.GetAppearance(state);
	}

	private protected void SetStateIcon(AppearanceState state, FormXObject icon)
	{
		// Compared by reference, so a different instance holding the same content still counts as
		// a change. The stored icon is first resolved against PageContext.
		if ((object) icon != (object) this.GetStateIcon(state))
		{
			PdfWidgetDictionary widget = this.GetOrCreateWidget();
			widget.SetAppearance(state, (FormXObject) icon?.ResolveIndirect(this.PageContext));

			// Reset default values.
			if (icon == null && widget.IsTextOnly()) this.WidgetDictionary = null;

			this.MarkDirty();
		}
	}

	private protected HighlightMode2 GetScaleWhen()
	{
		return this.WidgetDictionary?.GetHighlightMode() ?? HighlightMode2.Always;
	}

	private protected void SetScaleWhen(HighlightMode2 mode)
	{
		if (mode != this.GetScaleWhen())
		{
			PdfWidgetDictionary widget = this.GetOrCreateWidget();
			widget.SetHighlightMode(mode);

			// Reset default values.
			if (mode == HighlightMode2.Always && widget.IsTextOnly()) this.WidgetDictionary = null;

			this.MarkDirty();
		}
	}

	private protected bool GetIconAutoScale()
	{
		// Defaults to true when there is no widget dictionary, which is why the setter below drops
		// the widget dictionary only for true.
		return this.WidgetDictionary?.GetHidden() ?? true;
	}

	private protected void SetIconAutoScale(bool autoScale)
	{
		if (autoScale != this.GetIconAutoScale())
		{
			PdfWidgetDictionary widget = this.GetOrCreateWidget();
			widget.SetHidden(autoScale);

			// Reset default values.
			if (autoScale && widget.IsTextOnly()) this.WidgetDictionary = null;

			this.MarkDirty();
		}
	}

	private protected bool GetIconFlipped()
	{
		// Defaults to false when there is no widget dictionary.
		return this.WidgetDictionary?.GetNoRotate() ?? false;
	}

	private protected void SetIconFlipped(bool flipped)
	{
		if (flipped != this.GetIconFlipped())
		{
			PdfWidgetDictionary widget = this.GetOrCreateWidget();
			widget.SetNoRotate(flipped);

			// Reset default values.
			if (!flipped && widget.IsTextOnly()) this.WidgetDictionary = null;

			this.MarkDirty();
		}
	}

	private protected Point2D GetIconOffset()
	{
		// Falls back to WidgetAnnotation.CenterPoint when there is no widget dictionary.
		return this.WidgetDictionary?.GetRotationAngle() ?? WidgetAnnotation.CenterPoint;
	}

	private protected void SetIconOffset(Point2D offset)
	{
		if (offset != this.GetIconOffset())
		{
			// Both coordinates must lie in [0, 1], checked only after the comparison with the
			// current value. (0.5, 1.2) throws, while (0, 1) is accepted.
			if (offset.X() < 0.0 || offset.X() > 1.0 || offset.Y() < 0.0 || offset.Y() > 1.0)
				throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865088601), offset, StringFormatter.FormatRange(0, 1));

			PdfWidgetDictionary widget = this.GetOrCreateWidget();
			widget.SetRotationAngle(offset);

			// Reset default values.
			if (offset == WidgetAnnotation.CenterPoint && widget.IsTextOnly()) this.WidgetDictionary = null;

			this.MarkDirty();
		}
	}

	private protected CaptionLayout GetCaptionPosition()
	{
		// Defaults to TextOnly when there is no widget dictionary.
		return this.WidgetDictionary?.GetCaptionLayout() ?? CaptionLayout.TextOnly;
	}

	private protected void SetCaptionPosition(CaptionLayout layout)
	{
		if (layout != this.GetCaptionPosition())
		{
			PdfWidgetDictionary widget = this.GetOrCreateWidget();
			widget.SetCaptionLayout(layout);

			// Reset default values.
			if (layout == CaptionLayout.TextOnly && widget.IsTextOnly()) this.WidgetDictionary = null;

			this.MarkDirty();
		}
	}

	private protected ColorValue4 GetFillColor()
	{
		return this.GetAppearanceCache().GetFillColor();
	}

	private protected void SetFillColor(ColorValue4 color)
	{
		// The cache setters report whether the value changed, so MarkDirty runs only then; the
		// font, size, text style and padding setters below work the same way.
		if (this.GetAppearanceCache().SetFillColor(color))
			this.MarkDirty();
	}
	private protected double GetFontSize()
	{
		return this.GetAppearanceCache().GetFontSize();
	}
	private protected void SetFontSize(double size)
	{
		if (this.GetAppearanceCache().SetFontSize(size))
			this.MarkDirty();
	}
	private protected FontDescriptor3 GetFont()
	{
		return this.GetAppearanceCache().GetFont();
	}
	private protected void SetFont(FontDescriptor3 font)
	{
		if (this.GetAppearanceCache().SetFont(font))
			this.MarkDirty();
	}
	private protected EffectCollection GetTextStyle()
	{
		return this.GetAppearanceCache().GetTextStyle();
	}
	private protected void SetTextStyle(EffectCollection style)
	{
		if (this.GetAppearanceCache().SetTextStyle(style))
			this.MarkDirty();
	}
	private protected ParagraphAlignment GetTextPadding()
	{
		return this.GetAppearanceCache().GetTextPadding();
	}
	private protected void SetTextPadding(ParagraphAlignment padding)
	{
		if (this.GetAppearanceCache().SetTextPadding(padding))
			this.MarkDirty();
	}


	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected StrokeSettings CaptionPart
	{
		get
		{
			return this.GetAppearanceCache().CaptionPart;
		}
		set
		{
			// The caption and icon parts are kept in the appearance cache and mark the annotation
			// dirty only when the cache reports a change.
			if (this.GetAppearanceCache().SetCaptionPart(value))
				this.MarkDirty();
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected StrokeSettings IconPart
	{
		get
		{
			return this.GetAppearanceCache().IconPart;
		}
		set
		{
			if (this.GetAppearanceCache().SetIconPart(value))
				this.MarkDirty();
		}
	}
	private protected bool IsTextVisible()
	{
		return this.GetAppearanceCache().IsTextVisible();
	}
	private protected void SetTextVisible(bool visible)
	{
		// The cache's result is ignored and MarkDirty is not called, so changing visibility alone
		// does not schedule a repaint.
		this.GetAppearanceCache().SetTextVisible(visible);
	}

	private protected BoundingBox6 GetBorderInset(bool force)
	{
		// An inset is returned only when a border color is set, or when force overrides that, and
		// the thickness is positive.
		if (force || this.GetBorderColor() != null)
		{
			double thickness = this.GetBorderThickness();

			if (thickness > 0.0)
			{
				BorderDashStyle border = this.GetBorderDashStyle();

				// Beveled and inset borders take twice the thickness: a thickness of 1.5 gives an
				// inset built from 3.0, while solid or dashed gives 1.5.
				if (border == BorderDashStyle.Beveled || border == BorderDashStyle.Inset)
					return new BoundingBox6(thickness * 2.0);

				return new BoundingBox6(thickness);
			}
		}

		return new BoundingBox6(0.0);
	}

	private protected BoundingBox6 GetBorderInsetIfCaptioned()
	{
		// Same computation as GetBorderInset with force set to false.
		if (this.GetBorderColor() != null)
		{
			double thickness = this.GetBorderThickness();

			if (thickness > 0.0)
			{
				BorderDashStyle border = this.GetBorderDashStyle();

				if (border == BorderDashStyle.Beveled || border == BorderDashStyle.Inset)
					return new BoundingBox6(thickness * 2.0);

				return new BoundingBox6(thickness);
			}
		}

		return new BoundingBox6(0.0);
	}

	public Appearance GetAppearanceState()
	{
		// The stored value is cast to Utf8Sequence; when the entry is absent the resulting
		// Appearance wraps null, which the appearance setters treat as the unnamed state.
		return new Appearance((Utf8Sequence) this.annotationDictionary.GetInheritableValue(AppearanceStateKey));
	}

	public void SetAppearanceState(Appearance state)
	{
		this.annotationDictionary.SetInheritableValue(AppearanceStateKey, state.Value);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PdfDictionary AppearanceDictionary
	{
		set
		{
			// Setting null is how ClearResources and the appearance setters remove the whole
			// appearance dictionary.
			this.annotationDictionary.SetInheritableValue(AppearanceKey, value?.Bind(true));
		}
	}

	internal virtual bool IsAppearanceMissing()
	{
		// Any pending change is flushed first so the check sees the dictionary as it is after the
		// latest repaint. The method returns true when there is no appearance dictionary or when
		// it holds the normal key.
		this.UpdateAppearance(false);
		PdfDictionary appearance = this.AppearanceDictionary;
		return appearance == null || appearance.ContainsKey(AppearanceKeys[(int) AppearanceState.Normal].GetKey());
	}

	public FormXObject GetAppearance()
	{
		// Looks up the normal appearance for the annotation's current appearance state.
		return this.GetAppearance(AppearanceState.Normal, this.GetAppearanceState());
	}

	public void SetAppearance(AppearanceState state, ICollection<KeyValuePair<Appearance, FormXObject>> appearances)
	{
		// A null collection is treated as empty, which removes the entry for the given state.
		if (appearances == null)
			appearances = Array.Empty<KeyValuePair<Appearance, FormXObject>>();

		PdfDictionary dictionary = this.AppearanceDictionary;

		if (dictionary != null)
		{
			// Copy-on-write
			if (dictionary.SharedSource != null)
				this.AppearanceDictionary = dictionary = dictionary.Copy(true);
		}
		else
		{
			// With no dictionary and nothing to store, no empty dictionary is created.
			if (appearances.Count == 0)
				return;

			this.AppearanceDictionary = dictionary = PdfDictionary.Create(1);
		}

		if (appearances.Count == 0)
		{
			//% Remove the appearance state dictionary if it's empty.
			if (dictionary.Remove(AppearanceKeys[(int) state].GetKey()) && dictionary.Count == 0)
				this.AppearanceDictionary = null;

			return;
		}

		// A single entry with an unnamed key is stored directly as a stream. A single named entry
		// falls through and is stored in a sub-dictionary.
		if (appearances.Count == 1)
			foreach (KeyValuePair<Appearance, FormXObject> entry in appearances)
				//% Only a single object without the /AS state should be specified.
				if (entry.Key.Value == null)
				{
					dictionary.SetInheritableValue(AppearanceKeys[(int) state], entry.Value.GetPdfObject().GetRawStream());
					return;
				}

		// The new sub-dictionary replaces any previous entry for this state, so states not listed
		// in the collection are dropped. Each stream is added as a reference.
		PdfDictionary dictionary2 = PdfDictionary.Create(appearances.Count);

		foreach (KeyValuePair<Appearance, FormXObject> entry2 in appearances)
			dictionary2.Add(entry2.Key.Value!, entry2.Value.GetPdfObject().GetRawStream().ToReference());

		dictionary.SetInheritableValue(AppearanceKeys[(int) state], dictionary2);
	}

	public void SetAppearance(AppearanceState state, Appearance appearanceState, FormXObject appearance)
	{
		// The same copy-on-write and empty-dictionary rules as the collection overload apply
		// before anything is written.
		PdfDictionary dictionary = this.AppearanceDictionary;

		if (dictionary != null)
		{
			// Copy-on-write
			if (dictionary.SharedSource != null)
				this.AppearanceDictionary = dictionary = dictionary.Copy(true);
		}
		else
		{
			if (appearance == null)
				return;

			this.AppearanceDictionary = dictionary = PdfDictionary.Create(1);
		}

		if (appearanceState.Value == null)
		{
			// For the unnamed state the stream is stored directly, or the entry is removed when
			// the appearance is null.
			if (appearance == null)
			{
				//% Remove the appearance state dictionary if it's empty.
				if (dictionary.Remove(AppearanceKeys[(int) state].GetKey()) && dictionary.Count == 0)
					this.AppearanceDictionary = null;
			}
			else
			{
				dictionary.SetInheritableValue(AppearanceKeys[(int) state], appearance.GetPdfObject().GetRawStream());
			}
		}
		else
		{
			PdfKeyDescriptor key = AppearanceKeys[(int) state];
			PdfDictionary dictionary2;

			if (dictionary.ContainsKey(key.GetKey()))
			{
				Operand existing = dictionary.GetInheritableValue(key);

				// A stream stored directly under the key is replaced by a new sub-dictionary, so
				// the unnamed appearance is discarded. This path requires a non-null appearance
				// and throws otherwise.
				if (existing.GetObjectType() == PdfObjectType.Stream)
				{
					ArgumentValidator.CheckNotNull(appearance, ResourceStrings.GetString(-1865273197));
					dictionary.SetInheritableValue(key, dictionary2 = PdfDictionary.Create(1));
				}
				else
				{
					dictionary2 = (PdfDictionary) existing;

					// Copy-on-write
					if (dictionary2.SharedSource != null)
						dictionary[key.GetKey()] = dictionary2 = dictionary2.Copy(true);
				}
			}
			else
			{
				dictionary.SetInheritableValue(key, dictionary2 = PdfDictionary.Create(1));
			}

			if (appearance == null)
			{
				// The removals cascade: once the named state is removed, an empty sub-dictionary
				// removes its key, and an empty outer dictionary is dropped altogether.
				if (dictionary2.Remove(appearanceState.Value!) && dictionary2.Count == 0 && dictionary.Remove(key.GetKey()) && dictionary.Count == 0)
					this.AppearanceDictionary = null;
			}
			else
			{
				dictionary2[appearanceState.Value!] = appearance.GetPdfObject().GetRawStream().ToReference();
			}
		}
	}

	public void SetAppearance(FormXObject appearance)
	{
		// Stores the normal appearance under the annotation's current appearance state.
		this.SetAppearance(AppearanceState.Normal, this.GetAppearanceState(), appearance);
	}

	public void SuspendUpdates()
	{
		// Suspension has no counter, so one ResumeUpdates call ends it however many times
		// SuspendUpdates was called.
		this.updatesSuspended = true;
	}

	public void ResumeUpdates()
	{
		this.ResumeUpdates(true);
	}
	internal void ResumeUpdates(bool update)
	{
		// Does nothing unless updates are suspended. With update false the dirty flag is cleared
		// without a repaint, so changes made during the suspension are not painted.
		if (this.updatesSuspended)
		{
			this.updatesSuspended = false;

			if (update)
				this.UpdateAppearance(false);
			else
				this.isDirty = false;
		}
	}
	public void Refresh()
	{
		// Forcing repaints even when nothing is dirty or updates are suspended.
		this.UpdateAppearance(true);
	}
	internal void MarkDirty()
	{
		// Only the first change after a repaint does any work; later calls return at once because
		// the flag is already set.
		if (!this.isDirty)
		{
			// Track changes.
			if (!this.updatesSuspended)
			{
				PdfDocument2 doc = this.PageContext;
				// Only one annotation per document waits for a repaint. If A is pending and B
				// changes, A is repainted at once and B becomes the pending one. While suspended,
				// the flag is set but the annotation is not registered, so the repaint waits for
				// ResumeUpdates.
				doc.GetPendingAnnotation()?.UpdateAppearance(false);
				doc.SetPendingAnnotation(this);
			}

			this.isDirty = true;
		}
	}
	internal void UpdateAppearance(bool force)
	{
		if (this.isDirty | force)
		{
			PdfDocument2 doc = this.PageContext;

			// The pending mark is cleared even when the repaint is then skipped because updates
			// are suspended.
			if (this == doc.GetPendingAnnotation())
				doc.SetPendingAnnotation(null);

			if ((!this.updatesSuspended) | force)
			{
				// Cleared before painting, so a setter that Paint calls and that marks the
				// annotation dirty starts a new cycle instead of being lost.
				this.isDirty = false; // Reset changed.

				switch (this.GetPage().GetKind())
				{
					// Popup and Projection kinds never get a generated appearance; their
					// appearance dictionary is always removed.
					case AnnotationFlagKind.Popup:
					case AnnotationFlagKind.Projection:
						this.ClearResources();
						break;
					default:
						if (this.IsHidden())
						{
							this.Paint();
						}
						else
						{
							this.ClearResources();
						}
						break;
				}
			}
		}
	}
	private protected static void DrawBorder(AnchoredShape shape, PageDimensions size, ColorValue4? color, double opacity, bool shaded)
	{
		// Nothing is drawn when no color is given. Otherwise the whole rectangle from the origin
		// to the given size is filled.
		if (color != null)
		{
			ShapePath path = shape.GetShapes().AddPath(new List<PathShape2>(1) {
				new PathShape2(new Point2D(0.0, 0.0), size.Width(), size.Height(), true)
			}, PaintTarget.Fill);

			if (shaded)
			{
				// Colors with no RGB form fall back to white, and the inverted components are then
				// converted with 0.25 as the fourth CMYK value before being used as the fill.
				if (!color.Value.TryGetRgb(out double red, out double green, out double blue))
					red = green = blue = 1.0;

				DeviceCmykColorSpace.ConvertCmykDouble(1.0 - red, 1.0 - green, 1.0 - blue, 0.25, out red, out green, out blue);
				path.SetFill(ColorValue4.Rgb(red, green, blue));
			}
			else
			{
				path.SetFill(color.Value);
			}

			path.SetFillOpacity(opacity);
		}
	}
	private protected static void DrawBorderStyle(AnchoredShape shape, PageDimensions size, ColorValue4? color, double thickness, BorderDashStyle style, Weights dashPattern, double opacity, ColorValue4 background, bool inverted)
	{
		// Nothing is drawn for a zero or negative thickness.
		if (thickness > 0.0)
		{
			if (style == BorderDashStyle.Inset || style == BorderDashStyle.Beveled)
			{
				// The bevel is a ring between an outer edge at the thickness and an inner edge at
				// twice the thickness. For 100 by 20 with thickness 1, the edges lie at 1 and 99
				// across and at 1 and 19 down, with inner edges at 2 and 98, and at 2 and 18.
				double inset = thickness * 2.0;
				// This polygon covers the edge at small x and the edge at large y.
				ShapePath leftPath = shape.GetShapes().AddPath(new List<PathShape2>(1) {
					new PathShape2(new Point2D(thickness, thickness), true, new Point2D(inset, inset), new Point2D(inset, size.Height() - inset), new Point2D(size.Width() - inset, size.Height() - inset), new Point2D(size.Width() - thickness, size.Height() - thickness), new Point2D(thickness, size.Height() - thickness))
				}, PaintTarget.Fill);
				leftPath.SetFillOpacity(opacity);
				// This polygon covers the edge at small y and the edge at large x, so the two
				// polygons together close the ring.
				ShapePath rightPath = shape.GetShapes().AddPath(new List<PathShape2>(1) {
					new PathShape2(new Point2D(thickness, thickness), true, new Point2D(size.Width() - thickness, thickness), new Point2D(size.Width() - thickness, size.Height() - thickness), new Point2D(size.Width() - inset, size.Height() - inset), new Point2D(size.Width() - inset, inset), new Point2D(inset, inset))
				}, PaintTarget.Fill);
				rightPath.SetFillOpacity(opacity);

				if (style == BorderDashStyle.Inset)
				{
					if (inverted)
					{
						leftPath.SetFill(PredefinedColors.DarkShade);
						rightPath.SetFill(PredefinedColors.LightShade);
					}
					else
					{
						leftPath.SetFill(ColorValue4.Gray(0.5));
						rightPath.SetFill(ColorValue4.Gray(0.75));
					}
				}
				else
				{
					// The beveled form shades the background with the same fallback and CMYK step
					// as DrawBorder, and swaps which polygon gets the light shade when inverted.
					if (!background.TryGetRgb(out double red, out double green, out double blue))
						red = green = blue = 1.0;

					DeviceCmykColorSpace.ConvertCmykDouble(1.0 - red, 1.0 - green, 1.0 - blue, 0.25, out red, out green, out blue);
					background = ColorValue4.Rgb(red, green, blue);

					if (inverted)
					{
						rightPath.SetFill(PredefinedColors.LightShade);
						leftPath.SetFill(background);
					}
					else
					{
						leftPath.SetFill(PredefinedColors.LightShade);
						rightPath.SetFill(background);
					}
				}
			}

			if (color != null)
			{
				// The stroke is centered half a thickness in, so its full width stays inside the
				// bounds.
				double half = thickness / 2.0;
				// Underlined draws a single line across the full width at half the thickness;
				// every other style strokes the inset rectangle.
				ShapePath strokePath = shape.GetShapes().AddPath(new List<PathShape2>(1) {
					(style == BorderDashStyle.Underlined) ? new PathShape2(new Point2D(0.0, half), new Point2D(size.Width(), half)) : new PathShape2(new Point2D(half, half), size.Width() - thickness, size.Height() - thickness, true)
				}, PaintTarget.Stroke);
				strokePath.SetStroke(color.Value);
				strokePath.SetStrokeWidth(thickness);

				// The dash pattern is applied only for the Dashed style, even if the caller passes
				// one for other styles.
				if (style == BorderDashStyle.Dashed)
					strokePath.SetDashPattern(dashPattern);

				strokePath.SetStrokeOpacity(opacity);
			}
		}
	}
	private protected static void ClipContent(AnchoredShape shape, PageDimensions size, BoundingBox6 padding)
	{
		// Example: 100 by 20 with padding 2 on each side gives a 96 by 16 clip rectangle at (2,
		// 2). No clip is added when either extent is zero or negative.
		double width = size.Width() - padding.GetLeft() - padding.GetRight();
		double height = size.Height() - padding.GetTop() - padding.GetBottom();

		if (width > 0.0 && height > 0.0)
			shape.GetShapes().AddPath(new List<PathShape2>(1) {
				new PathShape2(new Point2D(padding.GetLeft(), padding.GetTop()), width, height, true)
			}, PaintTarget.Clip);
	}
	private protected static void DrawIconAndCaption(AnchoredShape shape, PageDimensions size, TextLayout caption, PdfObjectBase icon, CaptionLayout layout, double ratio, BoundingBox6 border, bool noBorder, BoundingBox6 captionPadding, HighlightMode2 captionScaleMode, bool captionFit, Point2D captionAnchor, Point2D captionScale, Point2D captionOrigin, BoundingBox6 iconPadding, HighlightMode2 iconScaleMode, bool iconFit, Point2D iconAnchor, Point2D iconScale, Point2D iconOrigin)
	{
		// The border inset is doubled unless noBorder is set, in which case an empty inset is
		// used.
		if (!noBorder)
			border = border * 2.0;
		else
			border = new BoundingBox6();

		// Example: 100 by 40 with a border of 1 becomes 2 after doubling, leaving 96 by 36 for
		// content; each extent is clamped at 0.
		PageDimensions contentSize = new PageDimensions(Math.Max(size.Width() - (border.GetLeft() + border.GetRight()), 0.0), Math.Max(size.Height() - (border.GetTop() + border.GetBottom()), 0.0));

		switch (layout)
		{
			case CaptionLayout.IconOnly:
				LayoutBox iconOnlyBox = new LayoutBox(icon, iconPadding, iconScaleMode, iconFit, iconAnchor, iconScale);
				iconOnlyBox.Measure(contentSize);
				iconOnlyBox.Draw(shape, new Point2D(border.GetLeft() + iconOrigin.X(), border.GetTop() + iconOrigin.Y()));
				break;
			case CaptionLayout.TextBelowIcon:
			{
				LayoutBox captionBox = new LayoutBox(caption, captionPadding, captionScaleMode, captionFit, captionAnchor, captionScale);
				LayoutBox iconBox = new LayoutBox(icon, iconPadding, iconScaleMode, iconFit, iconAnchor, iconScale);

				// The caption gets a band of height split at the top offset, and the icon is
				// placed split further in and gets what is left.
				double split = GetVerticalSplit(contentSize, ratio, captionBox, iconBox);
				double height = Math.Max(contentSize.Height() - split, 0.0);

				captionBox.Measure(new PageDimensions(contentSize.Width(), split));
				captionBox.Draw(shape, new Point2D(border.GetLeft() + captionOrigin.X(), border.GetTop() + captionOrigin.Y()));
				iconBox.Measure(new PageDimensions(contentSize.Width(), height));
				iconBox.Draw(shape, new Point2D(border.GetLeft() + iconOrigin.X(), border.GetTop() + split + iconOrigin.Y()));
				break;
			}
			case CaptionLayout.TextAboveIcon:
			{
				LayoutBox captionBox = new LayoutBox(caption, captionPadding, captionScaleMode, captionFit, captionAnchor, captionScale);
				LayoutBox iconBox = new LayoutBox(icon, iconPadding, iconScaleMode, iconFit, iconAnchor, iconScale);

				// Here the icon takes the first band, sized as the remainder, and the caption is
				// placed after it with height split.
				double split = GetVerticalSplit(contentSize, ratio, captionBox, iconBox);
				double height = Math.Max(contentSize.Height() - split, 0.0);

				iconBox.Measure(new PageDimensions(contentSize.Width(), height));
				iconBox.Draw(shape, new Point2D(border.GetLeft() + iconOrigin.X(), border.GetTop() + iconOrigin.Y()));
				captionBox.Measure(new PageDimensions(contentSize.Width(), split));
				captionBox.Draw(shape, new Point2D(border.GetLeft() + captionOrigin.X(), border.GetTop() + height + captionOrigin.Y()));
				break;
			}
			case CaptionLayout.TextRightOfIcon:
			{
				LayoutBox captionBox = new LayoutBox(caption, captionPadding, captionScaleMode, captionFit, captionAnchor, captionScale);
				LayoutBox iconBox = new LayoutBox(icon, iconPadding, iconScaleMode, iconFit, iconAnchor, iconScale);

				// The icon takes the first width, sized as the remainder, and the caption takes
				// split to its right.
				double split = GetHorizontalSplit(contentSize, ratio, captionBox, iconBox);
				double width = Math.Max(contentSize.Width() - split, 0.0);

				iconBox.Measure(new PageDimensions(width, contentSize.Height()));
				iconBox.Draw(shape, new Point2D(border.GetLeft() + iconOrigin.X(), border.GetTop() + iconOrigin.Y()));
				captionBox.Measure(new PageDimensions(split, contentSize.Height()));
				captionBox.Draw(shape, new Point2D(border.GetLeft() + width + captionOrigin.X(), border.GetTop() + captionOrigin.Y()));
				break;
			}
			case CaptionLayout.TextLeftOfIcon:
			{
				LayoutBox captionBox = new LayoutBox(caption, captionPadding, captionScaleMode, captionFit, captionAnchor, captionScale);
				LayoutBox iconBox = new LayoutBox(icon, iconPadding, iconScaleMode, iconFit, iconAnchor, iconScale);

				// The caption takes split at the left edge, and the icon starts at offset split.
				double split = GetHorizontalSplit(contentSize, ratio, captionBox, iconBox);
				double width = Math.Max(contentSize.Width() - split, 0.0);

				captionBox.Measure(new PageDimensions(split, contentSize.Height()));
				captionBox.Draw(shape, new Point2D(border.GetLeft() + captionOrigin.X(), border.GetTop() + captionOrigin.Y()));
				iconBox.Measure(new PageDimensions(width, contentSize.Height()));
				iconBox.Draw(shape, new Point2D(border.GetLeft() + split + iconOrigin.X(), border.GetTop() + iconOrigin.Y()));
				break;
			}
			case CaptionLayout.TextOverIcon:
			{
				// Both boxes are measured over the full content area, and the icon is drawn first
				// so the caption paints over it.
				LayoutBox contentAddition = new LayoutBox(icon, iconPadding, iconScaleMode, iconFit, iconAnchor, iconScale);
				contentAddition.Measure(contentSize);
				contentAddition.Draw(shape, new Point2D(border.GetLeft() + iconOrigin.X(), border.GetTop() + iconOrigin.Y()));
				LayoutBox content = new LayoutBox(caption, captionPadding, captionScaleMode, captionFit, captionAnchor, captionScale);
				content.Measure(contentSize);
				content.Draw(shape, new Point2D(border.GetLeft() + captionOrigin.X(), border.GetTop() + captionOrigin.Y()));
				break;
			}

			default:
				// Every other layout draws only the caption, if there is one; the icon is ignored.
				if (caption != null)
				{
					LayoutBox captionBox = new LayoutBox(caption, captionPadding, captionScaleMode, captionFit, captionAnchor, captionScale);
					captionBox.Measure(contentSize);
					captionBox.Draw(shape, new Point2D(border.GetLeft() + captionOrigin.X(), border.GetTop() + captionOrigin.Y()));
				}

				break;
		}
	}
	private static double GetVerticalSplit(PageDimensions size, double ratio, LayoutBox first, LayoutBox second)
	{
		// A ratio strictly between 0 and 1 is a fixed fraction, and no measuring happens here.
		// With a height of 36 and a ratio of 0.25 the split is 9.
		if (ratio > 0.0 && ratio < 1.0)
			return ratio * size.Height();

		first.Measure(size);

		// An empty first box gets only its own measured height. If the second box is empty, the
		// first gets everything except the second box's height.
		if (first.HasContent())
		{
			second.Measure(size);
			bool image = second.HasContent();

			if (image)
			{
				// A ratio strictly between -1 and 0 is used as a fixed fraction by its magnitude.
				// Any other value splits by natural heights: first 12 and second 24 in a height of
				// 36 give 12 / 36, a split of 12.
				if (ratio < 0.0 && ratio > -1.0)
				{
					ratio = -ratio;
				}
				else
				{
					double firstHeight = first.GetHeight();
					ratio = firstHeight / (firstHeight + second.GetHeight());
				}

				return ratio * size.Height();
			}

			return Math.Max(size.Height() - second.GetHeight(), 0.0);
		}

		return first.GetHeight();
	}

	private static double GetHorizontalSplit(PageDimensions size, double ratio, LayoutBox first, LayoutBox second)
	{
		// Same rules as GetVerticalSplit applied to widths: a fixed fraction for 0 to 1, a negated
		// fraction for -1 to 0, and otherwise a split proportional to natural widths.
		if (ratio > 0.0 && ratio < 1.0)
			return ratio * size.Width();

		first.Measure(size);

		if (first.HasContent())
		{
			second.Measure(size);
			bool image = second.HasContent();

			if (image)
			{
				if (ratio < 0.0 && ratio > -1.0)
				{
					ratio = -ratio;
				}
				else
				{
					double firstWidth = first.GetWidth();
					ratio = firstWidth / (firstWidth + second.GetWidth());
				}

				return ratio * size.Width();
			}

			return Math.Max(size.Width() - second.GetWidth(), 0.0);
		}

		return first.GetWidth();
	}

	private protected static CaptionLayout ResolveCaptionPosition(CaptionLayout layout, TextLayout caption, PdfObjectBase icon)
	{
		// The icon check comes second, so with neither a caption nor an icon the result is
		// TextOnly.
		if (caption == null) layout = CaptionLayout.IconOnly;
		if (icon == null) layout = CaptionLayout.TextOnly;
		return layout;
	}

	private protected void ClearResources()
	{
		// Used when no appearance should exist; it removes the whole appearance dictionary.
		this.AppearanceDictionary = null;
	}

	private protected void RenameAppearanceState(Appearance oldState, Appearance newState)
	{
		// Equal states and a missing appearance dictionary leave everything unchanged.
		if (newState == oldState)
			return;
		
		PdfDictionary dictionary = this.AppearanceDictionary;
		
		if (dictionary == null)
			return;
		
		PdfDictionary dictionary2;
		// The outer dictionary is copied at most once, on the first change that needs it, and
		// later keys reuse that copy.
		bool copyPending = true;

		foreach (PdfKeyDescriptor key in AppearanceKeys)
		{
			Operand existing = dictionary.GetInheritableValue(key);

			if (existing != null)
			{
				if (existing.GetObjectType() == PdfObjectType.Stream)
				{
					// A stream stored directly belongs to the unnamed state. Renaming from unnamed
					// to a name wraps it in a new sub-dictionary under the new name.
					if (oldState.IsUnnamed() && !newState.IsUnnamed())
					{
						PdfDictionary dictionary3 = PdfDictionary.Create(1);
						dictionary3.Add(newState.Value!, ((DecodeContext2) existing).ToReference());

						if (copyPending && dictionary.IsShared())
						{
							this.AppearanceDictionary = dictionary = dictionary.Copy(true);
							copyPending = false;
						}

						dictionary.SetInheritableValue(key, dictionary3);
					}
				}
				else
				{
					dictionary2 = (PdfDictionary) existing;

					// Keys that do not hold the old state are left alone.
					if (dictionary2.TryGetValue(oldState.Value!, out Operand stateValue))
					{
						bool innerShared = dictionary2.IsShared();

						// Copy-on-write
						if (copyPending && (dictionary.IsShared() | innerShared))
						{
							this.AppearanceDictionary = dictionary = dictionary.Copy(true);
							copyPending = false;
						}

						// A shared inner dictionary is copied and stored under the key before it
						// changes, so other holders of the original keep the old name.
						if (innerShared)
							dictionary.SetInheritableValue(key, dictionary2 = dictionary2.Copy(true));

						// The value is moved rather than copied, so the old state name no longer
						// exists afterwards.
						dictionary2.Remove(oldState.Value!);
						dictionary2[newState.Value!] = stateValue;
					}
				}
			}
		}
	}
	internal static Matrix MultiplyTransform(BoundingBox2 target, BoundingBox2 source, in Matrix transform)
	{
		// The source rectangle is first mapped through the transform into page coordinates. The
		// result maps that transformed rectangle onto the target rectangle.
		DoubleRect from = (DoubleRect) source;

		// Transform to the page's coordinate system.
		Matrix result = transform;
		result.Transform(ref from);
		return Matrix.CreateMapping(from, (DoubleRect) target);
	}
}
#pragma warning restore CSE0002
