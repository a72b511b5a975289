/*
 * Stores the text, date, border and layout settings of a shape and turns them into nested
 * form-field appearances. Each text/title pair feeds BuildEntries, where titles fall back to
 * owner.cfqr or to a SignatureBuilder, and CreateTextLayout turns those entries into a TextLayout.
 * Rendering builds either a layered appearance wrapped under ContentKey or a plain background, and
 * FindFormField later walks that key nesting to recover a layer. Setters that keep their own field
 * call mrp only when the value changes. When a date line is emitted, the shape is marked pending
 * so UpdateDate can act later.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class TextShape : ToolItemBase
{
    /// <summary>
    /// Keeps host as owner, which supplies the cfqr fallbacks and is what cfkn returns, then loads
    /// the defaults.
    /// </summary>
    internal TextShape(ShapeOwner host)
      : base(host)
    {
      this.owner = host;
      this.InitializeDefaults();
    }

    /// <summary>
    /// Interns the six layer keys once. DrawLayer registers layers under these keys and
    /// FindFormField looks them up by the same keys.
    /// </summary>
    static TextShape()
    {
      TextShape.ContentKey = BinarySequence.Intern(StringTable.bvwc(-1061115581));
      TextShape.FallbackKey = BinarySequence.Intern(StringTable.bvwc(-1061115563));
      TextShape.MarkKey = BinarySequence.Intern(StringTable.bvwc(-1061115218));
      TextShape.SubContentKey = BinarySequence.Intern(StringTable.bvwc(-1061115225));
      TextShape.FooterKey = BinarySequence.Intern(StringTable.bvwc(-1061115208));
      TextShape.ItemKey = BinarySequence.Intern(StringTable.bvwc(-1061115215));
    }

    private protected override FieldSnapshot cfkn
    {
      get
      {
        return owner;
      }
    }

    public string GetLeftText()
    {
      return leftText;
    }

    /// <summary>
    /// This compare-then-store pattern repeats in every setter that keeps its own field: mrp runs
    /// only on a real change, and the value is stored either way.
    /// </summary>
    public void SetLeftText(string value)
    {
      if (GetLeftText() != value)
        mrp();
      leftText = value;
    }

    public string GetLeftTitle()
    {
      // An explicit title wins. A null title falls back to owner.cfqr's Reason, and the result is
      // null when cfqr is null.
      return leftTitle ?? owner.cfqr?.Reason;
    }

    public void SetLeftTitle(string value)
    {
      // The comparison uses the effective title. So with leftTitle null and cfqr.Reason equal to
      // value, mrp is not called, yet the field now holds value explicitly.
      if (GetLeftTitle() != value)
        mrp();
      leftTitle = value;
    }

    public string GetCenterText()
    {
      return centerText;
    }

    public void SetCenterText(string value)
    {
      if (GetCenterText() != value)
        mrp();
      centerText = value;
    }

    public string GetCenterTitle()
    {
      return centerTitle;
    }

    public void SetCenterTitle(string value)
    {
      if (GetCenterTitle() != value)
        mrp();
      centerTitle = value;
    }

    public string GetRightText()
    {
      return rightText;
    }

    public void SetRightText(string value)
    {
      if (GetRightText() != value)
        mrp();
      rightText = value;
    }

    public string GetRightTitle()
    {
      return rightTitle ?? owner.cfqr?.SignerName;
    }

    public void SetRightTitle(string value)
    {
      if (GetRightTitle() != value)
        mrp();
      rightTitle = value;
    }

    public string GetFooterText()
    {
      return footerText;
    }

    public void SetFooterText(string value)
    {
      if (GetFooterText() != value)
        mrp();
      footerText = value;
    }

    public string GetFooterTitle()
    {
      return footerTitle ?? owner.cfqr?.Location;
    }

    public void SetFooterTitle(string value)
    {
      if (GetFooterTitle() != value)
        mrp();
      footerTitle = value;
    }

    public string GetExtraText()
    {
      return extraText;
    }

    public void SetExtraText(string value)
    {
      if (GetExtraText() != value)
        mrp();
      extraText = value;
    }

    public string GetExtraTitle()
    {
      // extraTitle starts as an empty string rather than null, so this fallback to ContactInfo
      // applies only after SetExtraTitle(null).
      return extraTitle ?? owner.cfqr?.ContactInfo;
    }

    public void SetExtraTitle(string value)
    {
      if (GetExtraTitle() != value)
        mrp();
      extraTitle = value;
    }

    public string GetDateText()
    {
      return dateText;
    }

    public void SetDateText(string value)
    {
      if (GetDateText() != value)
        mrp();
      dateText = value;
    }

    public DateTimeOffset? GetDateValue()
    {
      DateTimeOffset? nullable1 = dateValue;
      DateTimeOffset? nullable2 = nullable1;
      // An explicit date wins; otherwise the signing time from owner.cfqr is used, or null when
      // cfqr is null.
      DateTimeOffset? nullable3 = !nullable2.HasValue ? owner.cfqr?.GetSigningTime() : nullable1;
      return nullable3;
    }

    public void SetDateValue(DateTimeOffset? value)
    {
      DateTimeOffset? nullable1 = GetDateValue();
      DateTimeOffset? nullable2 = value;
      // Two nulls count as equal. A null paired with a value, or two different values, counts as a
      // change.
      if (nullable1.HasValue != nullable2.HasValue || nullable1.HasValue && nullable1.GetValueOrDefault() != nullable2.GetValueOrDefault())
        mrp();
      dateValue = value;
    }

    public string GetDateFormat()
    {
      return dateFormat;
    }

    public void SetDateFormat(string value)
    {
      if (GetDateFormat() != value)
        mrp();
      dateFormat = value;
    }

    public IFormatProvider GetFormatProvider()
    {
      return formatProvider;
    }

    public void SetFormatProvider(IFormatProvider value)
    {
      if (GetFormatProvider() != value)
        mrp();
      formatProvider = value;
    }

    /// <summary>
    /// Reports only an explicitly set date and ignores the cfqr fallback. UpdateDate relies on this
    /// so it overwrites only explicit dates.
    /// </summary>
    internal bool HasDateValue()
    {
      return dateValue.HasValue;
    }

    /// <summary>
    /// Set by CreateTextLayout when it emitted a date line. UpdateDate does nothing while this is
    /// false.
    /// </summary>
    internal bool IsPendingUpdate()
    {
      return isPendingUpdate;
    }

    private void SetPendingUpdate(bool value)
    {
      isPendingUpdate = value;
    }

    public string Heading
    {
      get
      {
        // A null heading reads back as a built-in default string, and the setter compares against
        // that default.
        return heading != null ? heading : StringTable.bvwc(-1061115254);
      }
      set
      {
        if (Heading != value)
          mrp();
        heading = value;
      }
    }

    public bool GetShowBorder()
    {
      return showBorder;
    }

    public void SetShowBorder(bool value)
    {
      if (GetShowBorder() != value)
        mrp();
      showBorder = value;
    }

    public bool GetIsSelectable()
    {
      return isSelectable;
    }

    public void SetIsSelectable(bool value)
    {
      if (GetIsSelectable() != value)
        mrp();
      isSelectable = value;
    }

    public bool GetIsLocked()
    {
      return isLocked;
    }

    public void SetIsLocked(bool value)
    {
      if (GetIsLocked() != value)
        mrp();
      isLocked = value;
    }

    public double GetWidth()
    {
      return width;
    }

    public void SetWidth(double value)
    {
      // Negative values throw before any state changes; zero is allowed. CreateTextLayout passes
      // this value to SetLineHeight.
      if (value < 0.0)
        throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061115155), (object) value, StringTable.bvwc(-1060900555));
      if (GetWidth() != value)
        mrp();
      width = value;
    }

    public double GetHeight()
    {
      return height;
    }

    public void SetHeight(double value)
    {
      // Same rule as for width. CreateTextLayout passes this value to SetWrapWidth.
      if (value < 0.0)
        throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061115168), (object) value, StringTable.bvwc(-1060900555));
      if (GetHeight() != value)
        mrp();
      height = value;
    }

    public Point4 GetOffset()
    {
      return offset;
    }

    public void SetOffset(Point4 value)
    {
      if (GetOffset() != value)
        mrp();
      offset = value;
    }

    /// <summary>
    /// These accessors forward to base member pairs such as mpk/mpl, so they keep no field here and
    /// make no mrp call of their own.
    /// </summary>
    public double GetAngle()
    {
      return mpk();
    }

    public void SetAngle(double value)
    {
      this.mpl(value);
    }

    public BorderStyle GetAlignment()
    {
      return mpm();
    }

    public void SetAlignment(BorderStyle value)
    {
      this.mpn(value);
    }

    public CellValue GetSpacing()
    {
      return this.mpo();
    }

    public void SetSpacing(CellValue value)
    {
      this.mpp(value);
    }

    public ColorSpecification2? GetStartIndent()
    {
      return this.mpw();
    }

    public void SetStartIndent(ColorSpecification2? value)
    {
      this.mpx(value);
    }

    public ColorSpecification2? GetEndIndent()
    {
      return this.mpy();
    }

    public void SetEndIndent(ColorSpecification2? value)
    {
      this.mpz(value);
    }

    public ColorSpecification2 GetColor()
    {
      return this.mqo();
    }

    public void SetColor(ColorSpecification2 value)
    {
      this.mqp(value);
    }

    public double GetLineSpacing()
    {
      return this.mqq();
    }

    public void SetLineSpacing(double value)
    {
      this.mqr(value);
    }

    public FontDescriptor2 Transform
    {
      get
      {
        return mqs();
      }
      set
      {
        mqt(value);
      }
    }

    public Brush3 Geometry
    {
      get
      {
        return mqu();
      }
      set
      {
        mqv(value);
      }
    }

    public ComponentUri Bounds
    {
      get
      {
        return Transform.GetName();
      }
      set
      {
        // A null name throws. Otherwise the result of WithName is assigned back through the
        // Transform setter, which calls mqt; the padding, outline and shadow accessors below work
        // the same way.
        Transform = Transform.WithName(value ?? throw new ArgumentNullException(StringTable.bvwc(-1061115141)));
      }
    }

    public FontSlant GetPadding()
    {
      return Transform.GetWeight();
    }

    public void SetPadding(FontSlant value)
    {
      Transform = Transform.WithWeight(value);
    }

    public FontStretch GetOutline()
    {
      return Transform.GetStretch();
    }

    public void SetOutline(FontStretch value)
    {
      Transform = Transform.WithStretch(value);
    }

    public FontStyle GetShadow()
    {
      return Transform.GetStyle();
    }

    public void SetShadow(FontStyle value)
    {
      Transform = Transform.WithStyle(value);
    }

    public bool GetIsClipped()
    {
      return mrc();
    }

    public void SetIsClipped(bool value)
    {
      this.mrd(value);
    }

    public TextAlignment GetEffects()
    {
      return this.mqw();
    }

    public void SetEffects(TextAlignment value)
    {
      this.mqx(value);
    }

    public ButtonContentLayout GetStyle()
    {
      return style;
    }

    public void SetStyle(ButtonContentLayout value)
    {
      if (GetStyle() != value)
        mrp();
      style = value;
    }

    public double GetTransparency()
    {
      return transparency;
    }

    public void SetTransparency(double value)
    {
      // The range check sits inside the change test, so re-setting the current value never throws.
      // A new value outside 0 to 1, such as 1.5, throws before mrp runs, and nothing is stored.
      if (GetTransparency() != value)
      {
        if (value < 0.0 || value > 1.0)
          throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061115186), (object) value, RangeFormatter.bqkw((object) 0, (object) 1));
        mrp();
      }
      transparency = value;
    }

    public Point4 GetCornerRadius()
    {
      return cornerRadius;
    }

    public void SetCornerRadius(Point4 value)
    {
      if (GetCornerRadius() != value)
      {
        // Both bslh() and bsli() must lie between 0 and 1. The default (0, 1) passes, while (0,
        // 1.2) throws.
        if (value.bslh() < 0.0 || value.bslh() > 1.0 || value.bsli() < 0.0 || value.bsli() > 1.0)
          throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061115199), (object) value, RangeFormatter.bqkw((object) 0, (object) 1));
        mrp();
      }
      cornerRadius = value;
    }

    public ContentObject2 GetFill()
    {
      return fill;
    }

    public void SetFill(ContentObject2 value)
    {
      if (GetFill() != value)
        mrp();
      fill = value;
    }

    public ResizeRule GetAutoFit()
    {
      return autoFit;
    }

    public void SetAutoFit(ResizeRule value)
    {
      if (GetAutoFit() != value)
        mrp();
      autoFit = value;
    }

    public bool GetIsVisible()
    {
      return isVisible;
    }

    public void SetIsVisible(bool value)
    {
      if (GetIsVisible() != value)
        mrp();
      isVisible = value;
    }

    public Point4 GetTextInset()
    {
      return textInset;
    }

    public void SetTextInset(Point4 value)
    {
      if (GetTextInset() != value)
      {
        // Same 0-to-1 rule per component as SetCornerRadius, and it too is checked only on a
        // change.
        if (value.bslh() < 0.0 || value.bslh() > 1.0 || value.bsli() < 0.0 || value.bsli() > 1.0)
          throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061115180), (object) value, RangeFormatter.bqkw((object) 0, (object) 1));
        mrp();
      }
      textInset = value;
    }

    public FormField GetPrimaryContent()
    {
      // Without an explicit field, this recovers the layer stored under FallbackKey in the
      // rendered appearance, which may be null.
      if (primaryContent != null)
        return primaryContent;
      FormInstance coworkerMeasureSurface;
      return FindFormField(TextShape.FallbackKey, out coworkerMeasureSurface);
    }

    public void SetPrimaryContent(FormField value)
    {
      if (primaryContent != value)
      {
        if (value != null)
        {
          BoundsRect bounds = (BoundsRect) value.bstj();
          BoundsRect row = (BoundsRect) moa().bnfi();
          // A non-null field must fit the shape: bstj()'s yto and ytp must equal 0, and its yts
          // and ytt must equal those of moa().bnfi(), all compared with DoubleComparer.lvc.
          // Otherwise ArgumentException is thrown and nothing is stored. Null skips the check.
          if (!DoubleComparer.lvc.Equals(bounds.yto(), 0.0) || !DoubleComparer.lvc.Equals(bounds.ytp(), 0.0) || !DoubleComparer.lvc.Equals(bounds.yts(), row.yts()) || !DoubleComparer.lvc.Equals(bounds.ytt(), row.ytt()))
            throw new ArgumentException(StringTable.bvwc(-1061115345), StringTable.bvwc(-1061114947));
        }
        mrp();
      }
      primaryContent = value;
    }

    public FormField GetSecondaryContent()
    {
      return secondaryContent;
    }

    public void SetSecondaryContent(FormField value)
    {
      if (secondaryContent != value)
        mrp();
      secondaryContent = value;
    }

    public AffineTransform2 GetPrimaryAnchor()
    {
      return primaryAnchor;
    }

    public void SetPrimaryAnchor(AffineTransform2 value)
    {
      // This anchor becomes the transform for the MarkKey layer that CreateLayeredAppearance draws
      // from secondaryContent.
      if (primaryAnchor != value)
        mrp();
      primaryAnchor = value;
    }

    public FormField GetTertiaryContent()
    {
      FormField field = tertiaryContent;
      if (field != null)
        return field;
      // Without an explicit field, a lookup happens only when owner.cfqr is set, because only then
      // does CreateLayeredAppearance draw a SubContentKey layer.
      if (owner.cfqr == null)
        return (FormField) null;
      FormInstance coworkerMeasureSurface;
      return FindFormField(TextShape.SubContentKey, out coworkerMeasureSurface);
    }

    public void SetTertiaryContent(FormField value)
    {
      if (tertiaryContent != value)
      {
        if (value != null)
        {
          BoundsRect bounds = (BoundsRect) value.bstj();
          BoundsRect row = (BoundsRect) moa().bnfi();
          // Same size rule as SetPrimaryContent, reported under a different parameter name.
          if (!DoubleComparer.lvc.Equals(bounds.yto(), 0.0) || !DoubleComparer.lvc.Equals(bounds.ytp(), 0.0) || !DoubleComparer.lvc.Equals(bounds.yts(), row.yts()) || !DoubleComparer.lvc.Equals(bounds.ytt(), row.ytt()))
            throw new ArgumentException(StringTable.bvwc(-1061115345), StringTable.bvwc(-1061114960));
        }
        mrp();
      }
      tertiaryContent = value;
    }

    public FormField GetQuaternaryContent()
    {
      return quaternaryContent;
    }

    public void SetQuaternaryContent(FormField value)
    {
      if (quaternaryContent != value)
        mrp();
      quaternaryContent = value;
    }

    public AffineTransform2 GetQuaternaryAnchor()
    {
      return quaternaryAnchor;
    }

    public void SetQuaternaryAnchor(AffineTransform2 value)
    {
      if (quaternaryAnchor != value)
        mrp();
      quaternaryAnchor = value;
    }

    public FormField GetFooterContent()
    {
      return footerContent;
    }

    public void SetFooterContent(FormField value)
    {
      if (footerContent != value)
        mrp();
      footerContent = value;
    }

    public AffineTransform2 GetFooterAnchor()
    {
      return footerAnchor;
    }

    public void SetFooterAnchor(AffineTransform2 value)
    {
      if (footerAnchor != value)
        mrp();
      footerAnchor = value;
    }

    public void Render(SignatureBuilder? pageDescriptor)
    {
      this.RenderCore(pageDescriptor);
    }

    private void RenderCore(SignatureBuilder pageDescriptor)
    {
      // msa always runs first, and nothing is rendered when mob() is false.
      this.msa();
      if (!this.mob())
        return;
      BoundingBox3 box = this.moa().bnfi();
      // The base weight is normalized to an angle, and Size3.bzci uses that angle to turn the box
      // size into the region. The finished field then receives CreateRotationInverse for the same
      // angle and box.
      int num = AffineTransform2.NormalizeAngle(this.GetWeight());
      Size3 region = Size3.bzci(box.Size(), num, 1.0);
      // A SignatureBuilder yields the full layered appearance. Without one, an explicit primary
      // content or a freshly built background is used directly, with no ContentKey wrapper.
      FormField coworkerMeasureSurface = pageDescriptor != null ? this.CreateSignedAppearance(this.cfam, region, pageDescriptor) : this.primaryContent ?? this.CreateBackgroundAppearance(this.cfam, region);
      coworkerMeasureSurface.SetMatrix(AffineTransform2.CreateRotationInverse(num, box));
      this.mrl(jlj.Normal, eus.awcf, coworkerMeasureSurface);
    }

    private protected override void RenderCurrent()
    {
      // Signing data is passed only when owner.cfnm is an AcroFormField whose signature source is
      // this same owner and whose signing data is a SignatureBuilder; otherwise the shape renders
      // without one.
      this.RenderCore(this.owner.cfnm is AcroFormField field && object.ReferenceEquals((object) field.GetSignatureSource(), (object) this.owner) && field.GetSigningData() is SignatureBuilder pageDescriptor ? pageDescriptor : (SignatureBuilder) null);
    }

    internal void UpdateDate(DateTimeOffset? oldDateTime, DateTimeOffset newDateTime)
    {
      // Only a shape whose last layout produced a date line reacts.
      if (!this.mob() || !this.IsPendingUpdate())
        return;
      // Proceeds when either an effective date or oldDateTime exists. Only an explicit date is
      // replaced with newDateTime, and a fallback date is never stored; mrq(true) then runs in
      // both cases.
      if ((this.GetDateValue() ?? oldDateTime).HasValue)
      {
        if (this.HasDateValue())
          this.SetDateValue(new DateTimeOffset?(newDateTime));
        this.mrq(true);
      }
    }

    private FormField FindFormField(BinarySequence key, out FormInstance coworkerMeasureSurface)
    {
      // FormFinder holds the two fields found by key, so the FirstOrDefault predicates can compare
      // instances by reference.
      TextShape.FormFinder finder = new TextShape.FormFinder();
      coworkerMeasureSurface = (FormInstance) null;
      // Walks the nesting built by CreateSignedAppearance: example's resources hold the ContentKey
      // layer, and that layer's resources hold the layer under key. It then finds the matching
      // form instances, the outer one in example's widget and the inner one in the outer's child
      // group. Any missing step returns null and leaves the out value null.
      FormField example = this.mrk(jlj.Normal, eus.awcf);
      if (example == null)
        return (FormField) null;
      string text;
      finder.OuterField = (object) example.AppearanceStream?.GetPatterns().bvtx(TextShape.ContentKey, 0, out text) as FormField;
      if (finder.OuterField == null)
        return (FormField) null;
      finder.InnerField = (object) finder.OuterField.AppearanceStream?.GetPatterns().bvtx(key, 0, out text) as FormField;
      if (finder.InnerField == null)
        return (FormField) null;
      // Uses FieldWidget when present and otherwise asks GetOrCreateWidget with owner.cfuc.
      FormInstance parent1 = (FormInstance) (object) ((IEnumerable<CloneResult>) (example.FieldWidget ?? example.GetOrCreateWidget((FallbackBrush) this.owner.cfuc, false)).waj().bcxk(false)).FirstOrDefault<CloneResult>(new Func<CloneResult, bool>(finder.MatchesOuter));
      if (parent1 == null)
        return (FormField) null;
      FormInstance parent2 = (FormInstance) (object) ((IEnumerable<CloneResult>) parent1.GetChildGroup().waj().bcxk(false)).FirstOrDefault<CloneResult>(new Func<CloneResult, bool>(finder.MatchesInner));
      if (parent2 == null)
        return (FormField) null;
      coworkerMeasureSurface = parent2;
      return finder.InnerField;
    }

    public override string ToString()
    {
      FormInstance instance;
      // Looks up the text layer when cfqr is set and the background layer otherwise, then prints
      // that layer's child group; the result is empty when nothing is found.
      this.FindFormField(this.owner.cfqr == null ? TextShape.FallbackKey : TextShape.SubContentKey, out instance);
      return instance == null ? string.Empty : instance.GetChildGroup().ToString();
    }

    private void InitializeDefaults()
    {
      // With extraTitle empty instead of null, no extra entry appears until a non-empty title is
      // set or the field is set to null to enable its fallbacks.
      this.leftText = StringTable.bvwc(-1061114997);
      this.leftTitle = (string) null;
      this.centerText = StringTable.bvwc(-1061114898);
      this.centerTitle = (string) null;
      this.extraText = StringTable.bvwc(-1061114911);
      this.extraTitle = string.Empty;
      this.rightText = StringTable.bvwc(-1061114930);
      this.rightTitle = (string) null;
      this.footerText = StringTable.bvwc(-1061114915);
      this.footerTitle = (string) null;
      this.dateText = StringTable.bvwc(-1061115090);
      this.dateValue = new DateTimeOffset?();
      this.dateFormat = (string) null;
      this.formatProvider = (IFormatProvider) null;
      this.heading = (string) null;
      this.showBorder = false;
      this.isSelectable = true;
      // Width, offset, transparency 0.5 and corner radius (0, 1) all start inside the ranges their
      // setters enforce.
      this.width = 11.56;
      this.offset = new Point4(1.66, 0.0);
      this.style = ButtonContentLayout.TextOnly;
      this.transparency = 0.5;
      this.cornerRadius = new Point4(0.0, 1.0);
      this.fill = (ContentObject2) null;
      this.autoFit = ResizeRule.Always;
      this.isVisible = true;
      this.textInset = AnnotationDictionary.cauk;
      this.secondaryContent = (FormField) null;
      this.primaryAnchor = AffineTransform2.GetEmpty();
      this.quaternaryContent = (FormField) null;
      this.quaternaryAnchor = AffineTransform2.GetEmpty();
      this.footerContent = (FormField) null;
      this.footerAnchor = AffineTransform2.GetEmpty();
    }

    private string FormatEntry(string? prefix, string value)
    {
      // The prefix is used only when the shape is selectable and the prefix is non-empty, and a
      // constant suffix is always appended. For example, prefix P with value V gives PV plus the
      // suffix, or just V plus the suffix when not selectable.
      return (this.GetIsSelectable() && !string.IsNullOrEmpty(prefix) ? prefix : string.Empty) + value + StringTable.bvwc(-1060707010);
    }

    private List<string> BuildEntries(SignatureBuilder? pageDescriptor, out string valueHorizontalAlignment)
    {
      valueHorizontalAlignment = (string) null;
      List<string> spanBuilders = new List<string>();
      // Entries come in a fixed order: left, center, extra, right, footer, date, then the border
      // line. Each title falls back to a SignatureBuilder value when the getter returns null, is
      // trimmed, and is skipped when empty, so a whitespace-only title adds nothing.
      string str1 = ((this.GetLeftTitle() ?? pageDescriptor?.GetSignerName())?.Trim() ?? (string) null)?? string.Empty;
      if (!string.IsNullOrEmpty(str1))
        spanBuilders.Add(this.FormatEntry(this.GetLeftText(), str1));
      string str2 = ((this.GetCenterTitle() ?? pageDescriptor?.GetSignerCertificateChain())?.Trim() ?? (string) null)?? string.Empty;
      if (!string.IsNullOrEmpty(str2))
        spanBuilders.Add(this.FormatEntry(this.GetCenterText(), str2));
      string str3 = ((this.GetExtraTitle() ?? pageDescriptor?.GetReason())?.Trim() ?? (string) null)?? string.Empty;
      if (!string.IsNullOrEmpty(str3))
        spanBuilders.Add(this.FormatEntry(this.GetExtraText(), str3));
      string str4 = ((this.GetRightTitle() ?? pageDescriptor?.GetContentIdentifier())?.Trim() ?? (string) null)?? string.Empty;
      if (!string.IsNullOrEmpty(str4))
        spanBuilders.Add(this.FormatEntry(this.GetRightText(), str4));
      string str5 = ((this.GetFooterTitle() ?? pageDescriptor?.GetLocation())?.Trim() ?? (string) null)?? string.Empty;
      if (!string.IsNullOrEmpty(str5))
        spanBuilders.Add(this.FormatEntry(this.GetFooterText(), str5));
      // An empty date format suppresses the date line, while a null format still allows it. The
      // date is the shape's effective date or else the builder's signing time, and the formatted
      // line is also returned through the out parameter.
      if (this.GetDateFormat() == null || this.GetDateFormat().Length > 0)
      {
        DateTimeOffset? nullable1 = this.GetDateValue();
        DateTimeOffset? nullable2 = !nullable1.HasValue ? pageDescriptor?.GetSigningTime() : nullable1;
        if (nullable2.HasValue)
        {
          DateTimeOffset? nullable3 = nullable2;
          DateTimeOffset valueDate = nullable3.Value;
          string format = this.GetDateFormat();
          IFormatProvider formatProvider = this.GetFormatProvider();
          string str6 = valueDate.ToString(format, formatProvider);
          valueHorizontalAlignment = this.FormatEntry(this.GetDateText(), str6);
          spanBuilders.Add(valueHorizontalAlignment);
        }
      }
      // The border line reads the heading field directly rather than Heading, so Heading's default
      // is not used here. The prefix falls back to the builder's contact info and then a constant;
      // the value is the builder's signature name or else Messages2.GetSubtitle().
      if (this.GetShowBorder())
        spanBuilders.Add(this.FormatEntry(this.heading ?? (pageDescriptor?.GetContactInfo() ?? StringTable.bvwc(-1060954158)) + StringTable.bvwc(-1061115101), pageDescriptor?.GetSignatureName() ?? Messages2.GetSubtitle()));
      return spanBuilders;
    }

    private FormField CreateSignedAppearance(PdfDocument story, Size3 region, SignatureBuilder pageDescriptor)
    {
      FormField coworkerMeasureSurface;
      PdfResourceDictionary resources;
      // The outer appearance holds only the layered appearance under ContentKey. The context is
      // disposed in finally even if drawing throws.
      IGraphicsContext context = TextShape.BeginAppearance(story, region, out coworkerMeasureSurface, out resources);
      try
      {
        TextShape.DrawLayer(context, resources, TextShape.ContentKey, this.CreateLayeredAppearance(story, region, pageDescriptor), new AffineTransform2());
        return coworkerMeasureSurface;
      }
      finally
      {
        if (context != null)
          context.Dispose();
      }
    }

    private FormField CreateLayeredAppearance(PdfDocument story, Size3 region, SignatureBuilder? pageDescriptor)
    {
      FormField coworkerMeasureSurface;
      PdfResourceDictionary resources;
      IGraphicsContext context = TextShape.BeginAppearance(story, region, out coworkerMeasureSurface, out resources);
      try
      {
        // Layers are drawn in this order, each under its own key. The background is always drawn;
        // only when owner.cfqr is set do the optional MarkKey layer at primaryAnchor, the text
        // layer, and the optional FooterKey and ItemKey layers at their anchors follow.
        TextShape.DrawLayer(context, resources, TextShape.FallbackKey, this.primaryContent ?? this.CreateBackgroundAppearance(story, region), new AffineTransform2());
        if (this.owner.cfqr != null)
        {
          if (this.secondaryContent != null)
            TextShape.DrawLayer(context, resources, TextShape.MarkKey, this.secondaryContent, this.primaryAnchor);
          TextShape.DrawLayer(context, resources, TextShape.SubContentKey, this.tertiaryContent ?? this.CreateTextAppearance(story, region, pageDescriptor), new AffineTransform2());
          if (this.quaternaryContent != null)
            TextShape.DrawLayer(context, resources, TextShape.FooterKey, this.quaternaryContent, this.quaternaryAnchor);
          if (this.footerContent != null)
            TextShape.DrawLayer(context, resources, TextShape.ItemKey, this.footerContent, this.footerAnchor);
        }
        return coworkerMeasureSurface;
      }
      finally
      {
        if (context != null)
          context.Dispose();
      }
    }

    private FormField CreateBackgroundAppearance(PdfDocument story, Size3 region)
    {
      ColorSpecification2? nullable = this.GetEndIndent();
      double num1 = this.GetAngle();
      BorderStyle mpm = this.GetAlignment();
      ColorSpecification2? nullable1 = this.GetStartIndent();
      // A drawn background is built when an end-indent color exists, or when the angle is positive
      // and either the alignment is Inset or Beveled or a start-indent color exists. For example,
      // angle 0 with only a start color yields the empty appearance below.
      if (nullable.HasValue || num1 > 0.0 && (mpm == BorderStyle.Inset || mpm == BorderStyle.Beveled || nullable1.HasValue))
      {
        FormField field = new FormField(story, region);
        ChildGroup surface = field.FieldWidget;
        surface.budg();
        // budg and budh(false, false) bracket the two drawing calls on the widget.
        ShapeElementBase.mrt(surface, region, nullable, this.mop(), false);
        ShapeElementBase.mru(surface, region, nullable1, num1, mpm, this.GetSpacing(), this.mor(), nullable ?? ColorConstants.bonl, false);
        surface.budh(false, false);
        return field;
      }
      FormField coworkerMeasureSurface1;
      PdfResourceDictionary resources;
      IGraphicsContext context = TextShape.BeginAppearance(story, region, out coworkerMeasureSurface1, out resources);
      try
      {
        // Otherwise an empty appearance is produced with only a title set on its context.
        context.SetTitle(StringTable.bvwc(-1061115124));
        return coworkerMeasureSurface1;
      }
      finally
      {
        if (context != null)
          context.Dispose();
      }
    }

    private FormField CreateTextAppearance(PdfDocument story, Size3 region, SignatureBuilder? pageDescriptor)
    {
      ContentObject2 content = this.GetFill();
      FormField field = new FormField(story, region);
      ChildGroup surface = field.FieldWidget;
      surface.budg();
      ButtonContentLayout layout = this.GetStyle();
      // IconOnly needs no text, so no layout is built. mrz then gets the chance to change the
      // layout to suit whichever text and content exist.
      TextLayout text = layout == ButtonContentLayout.IconOnly ? (TextLayout) null : this.CreateTextLayout(pageDescriptor);
      try
      {
        layout = ShapeElementBase.mrz(layout, text, content);
        // Transparency is passed as NaN when there is no fill content. The resize rule is Never
        // when line spacing is 0, otherwise ShrinkOnly when locked and Always when not. The two
        // components of offset become the first two padding values.
        ShapeElementBase.mrw(surface, region, text, content, layout, content == null ? double.NaN : this.GetTransparency(), this.mre(false), false, new Padding(this.offset.bslh(), this.offset.bsli(), 0.0, 0.0), this.GetLineSpacing() != 0.0 ? (this.GetIsLocked() ? ResizeRule.ShrinkOnly : ResizeRule.Always) : ResizeRule.Never, true, this.GetCornerRadius(), this.GetCornerRadius(), default(Point4), default(Padding), this.GetAutoFit(), this.GetIsVisible(), this.GetTextInset(), this.GetTextInset(), default(Point4));
      }
      finally
      {
        // The layout is disposed after mrw uses it, even when mrw throws.
        if (text != null)
          ((IDisposable) text).Dispose();
      }
      surface.budh(false, false);
      return field;
    }

    private TextLayout CreateTextLayout(SignatureBuilder? pageDescriptor)
    {
      string valueHorizontalAlignment;
      List<string> spanBuilders = this.BuildEntries(pageDescriptor, out valueHorizontalAlignment);
      // With no entries there is no text layout, so the text appearance is built with null text.
      if (spanBuilders.Count == 0)
        return (TextLayout) null;
      // The pending flag records whether a date line was emitted, which is what UpdateDate later
      // checks.
      this.SetPendingUpdate(valueHorizontalAlignment != null);
      TextLayout headerFooter = new TextLayout();
      this.moc().rmo(headerFooter);
      headerFooter.SetLineHeight(this.GetWidth());
      headerFooter.SetWrapWidth(this.GetHeight());
      headerFooter.SetAlignment(this.GetEffects());
      // Every entry except the last ends in a break, so three entries give two breaks and no
      // trailing break.
      for (int index = 0; index < spanBuilders.Count - 1; ++index)
        headerFooter.AppendTextWithBreak(spanBuilders[index]);
      headerFooter.AppendText(spanBuilders[spanBuilders.Count - 1]);
      return headerFooter;
    }

    private static IGraphicsContext BeginAppearance(PdfDocument story, Size3 region, out FormField coworkerMeasureSurface, out PdfResourceDictionary header)
    {
      coworkerMeasureSurface = new FormField(story, region);
      header = coworkerMeasureSurface.AppearanceStream;
      // Returns the drawing context for the new field. Its resources come from the same field's
      // AppearanceStream, which is where DrawLayer registers layers.
      return ebv.ardl(coworkerMeasureSurface, new InvalidValueMode?());
    }

    private static void DrawLayer(IGraphicsContext contentSurface, PdfResourceDictionary resources, BinarySequence layerKey, FormField measureSurface, AffineTransform2 origin)
    {
      contentSurface.BeginPath();
      // An empty origin draws with the identity matrix; otherwise the six components of origin are
      // used.
      if (origin.IsEmpty())
        contentSurface.__n9887cdd18044325aafe05dd9(1.0, 0.0, 0.0, 1.0, 0.0, 0.0);
      else
        contentSurface.__n9887cdd18044325aafe05dd9(origin.M11, origin.M12, origin.M21, origin.M22, origin.OffsetX, origin.OffsetY);
      // Registering the field under layerKey before drawing it is what lets FindFormField's bvtx
      // lookup find the field again by the same key.
      resources.GetPatterns().bvtz(layerKey, measureSurface);
      contentSurface.__n41557dae27086fecd11d0510((ContentObject2) measureSurface);
      contentSurface.ClosePath();
    }

    private sealed class FormFinder
    {
      /// <summary>
      /// Both fields are set before the predicates run. Matching is by reference, so only these
      /// exact field instances count.
      /// </summary>
      internal FormField OuterField;
      internal FormField InnerField;

      internal bool MatchesOuter(CloneResult item)
      {
        return item.GetElementKind() == PageElementKind.Form && object.ReferenceEquals((object) ((FormInstance) (object) item).Geometry2, (object) this.OuterField);
      }

      internal bool MatchesInner(CloneResult item)
      {
        return item.GetElementKind() == PageElementKind.Form && object.ReferenceEquals((object) ((FormInstance) (object) item).Geometry2, (object) this.InnerField);
      }
    }
}
