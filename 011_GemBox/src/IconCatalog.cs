internal static partial class IconCatalog
{
    /// <summary>
    /// Interned name set as the group key on the middle wrapper in ApplyStyleOverrides;
    /// InnerGroupName is set on the wrapped field itself.
    /// </summary>
    private static readonly BinarySequence OuterGroupName = BinarySequence.Intern(StringTable.Get(-1060961462));
    private static readonly BinarySequence InnerGroupName = BinarySequence.Intern(StringTable.Get(-1061026075));
    /// <summary>
    /// Indexed directly by (int)AnnotationIconName. Slot 0 is a default entry with a zero Size and
    /// no variants array. The other slots pair a bounding size with a normal resource name. Only
    /// slot 4 also names a rollover variant, and no slot names a down variant.
    /// </summary>
    private static readonly IconCatalog.IconEntry[] Entries = new IconCatalog.IconEntry[]{default(IconCatalog.IconEntry), new IconCatalog.IconEntry(new Size3(19, 19), StringTable.Get(-1060961447), null, null), new IconCatalog.IconEntry(new Size3(20, 20), StringTable.Get(-1060961093), null, null), new IconCatalog.IconEntry(new Size3(20, 20), StringTable.Get(-1060961135), null, null), new IconCatalog.IconEntry(new Size3(24, 24), StringTable.Get(-1060961076), StringTable.Get(-1060961240), null), new IconCatalog.IconEntry(new Size3(19, 19), StringTable.Get(-1060961252), null, null), new IconCatalog.IconEntry(new Size3(20, 20), StringTable.Get(-1060961154), null, null), new IconCatalog.IconEntry(new Size3(20, 20), StringTable.Get(-1060961195), null, null), new IconCatalog.IconEntry(new Size3(17, 20), StringTable.Get(-1060960842), null, null), new IconCatalog.IconEntry(new Size3(13, 18), StringTable.Get(-1060960879), null, null), new IconCatalog.IconEntry(new Size3(13, 20), StringTable.Get(-1060960783), null, null), new IconCatalog.IconEntry(new Size3(18, 20), StringTable.Get(-1060960982), null, null), new IconCatalog.IconEntry(new Size3(20, 20), StringTable.Get(-1060961013), null, null), new IconCatalog.IconEntry(new Size3(20, 20), StringTable.Get(-1060960927), null, null), new IconCatalog.IconEntry(new Size3(20, 17), StringTable.Get(-1060960936), null, null), new IconCatalog.IconEntry(new Size3(20, 19), StringTable.Get(-1060960591), null, null), new IconCatalog.IconEntry(new Size3(17, 20), StringTable.Get(-1060960622), null, null), new IconCatalog.IconEntry(new Size3(17, 17), StringTable.Get(-1060960562), null, null), new IconCatalog.IconEntry(new Size3(20, 20), StringTable.Get(-1060960730), null, null), new IconCatalog.IconEntry(new Size3(7, 17), StringTable.Get(-1060960768), null, null), new IconCatalog.IconEntry(new Size3(14, 20), StringTable.Get(-1060960642), null, null), new IconCatalog.IconEntry(new Size3(20, 16), StringTable.Get(-1060960678), null, null), new IconCatalog.IconEntry(new Size3(19, 20), StringTable.Get(-1060960326), null, null), new IconCatalog.IconEntry(new Size3(13, 18), StringTable.Get(-1060960358), null, null), new IconCatalog.IconEntry(new Size3(20, 15), StringTable.Get(-1060960262), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060960298), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060960477), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060960508), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060960404), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060960387), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060960439), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060955991), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060955982), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060956004), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060955923), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060955914), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060955939), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060956117), null, null), new IconCatalog.IconEntry(new Size3(245.378, 64.53), StringTable.Get(-1060956107), null, null), new IconCatalog.IconEntry(new Size3(163.5, 49.5), StringTable.Get(-1060956134), null, null), new IconCatalog.IconEntry(new Size3(218.622, 49.5), StringTable.Get(-1060956063), null, null), new IconCatalog.IconEntry(new Size3(113.143, 49.748), StringTable.Get(-1060956085), null, null), new IconCatalog.IconEntry(new Size3(97.798, 49.748), StringTable.Get(-1060956073), null, null), new IconCatalog.IconEntry(new Size3(175.875, 49.5), StringTable.Get(-1060955741), null, null), new IconCatalog.IconEntry(new Size3(209.623, 49.5), StringTable.Get(-1060955765), null, null), new IconCatalog.IconEntry(new Size3(290.036, 49.553), StringTable.Get(-1060955666), null, null), new IconCatalog.IconEntry(new Size3(346.036, 49.553), StringTable.Get(-1060955699), null, null), new IconCatalog.IconEntry(new Size3(211.872, 49.5), StringTable.Get(-1060955857), null, null), new IconCatalog.IconEntry(new Size3(91.035, 49.748), StringTable.Get(-1060955856), null, null), new IconCatalog.IconEntry(new Size3(304.036, 49.552), StringTable.Get(-1060955901), null, null), new IconCatalog.IconEntry(new Size3(275, 49.553), StringTable.Get(-1060955780), null, null), new IconCatalog.IconEntry(new Size3(99.694, 30.337), StringTable.Get(-1060955838), null, null), new IconCatalog.IconEntry(new Size3(99.694, 30.337), StringTable.Get(-1060955480), null, null), new IconCatalog.IconEntry(new Size3(99.694, 30.337), StringTable.Get(-1060955470), null, null), new IconCatalog.IconEntry(new Size3(23.289, 20.452), StringTable.Get(-1060955495), null, null), new IconCatalog.IconEntry(new Size3(22.684, 22.659), StringTable.Get(-1060955424), null, null), new IconCatalog.IconEntry(new Size3(127.47, 55.845), StringTable.Get(-1060955441), null, null), new IconCatalog.IconEntry(new Size3(255.638, 55.109), StringTable.Get(-1060955435), null, null), new IconCatalog.IconEntry(new Size3(255.638, 55.109), StringTable.Get(-1060955588), null, null), new IconCatalog.IconEntry(new Size3(255.637, 53.826), StringTable.Get(-1060955637), null, null), new IconCatalog.IconEntry(new Size3(163.278, 57.097), StringTable.Get(-1060955630), null, null), };
    public static AnnotationIconName ToStickyNoteIcon(this AnnotationIcon3 icon)
    {
        // The icon enum is read as 1-based, so its value 1 becomes index 0, which is
        // StickyNoteCheckmark. For example, value 3 gives index 2, which is first + 2 as long as
        // that does not pass StickyNoteUpLeftArrow.
        return FromIndex((int)(icon) - 1, AnnotationIconName.StickyNoteCheckmark, AnnotationIconName.StickyNoteUpLeftArrow);
    }

    public static AnnotationIconName ToFileAttachmentIcon(this AnnotationIcon2 icon)
    {
        return FromIndex((int)(icon) - 1, AnnotationIconName.FileAttachmentGraph, AnnotationIconName.FileAttachmentTag);
    }

    public static AnnotationIconName ToSoundIcon(this AnnotationIcon icon)
    {
        return FromIndex((int)(icon) - 1, AnnotationIconName.SoundEar, AnnotationIconName.SoundSound);
    }

    public static AnnotationIconName ToStampIcon(this DocumentStatus status)
    {
        return FromIndex((int)(status) - 1, AnnotationIconName.StampApproved, AnnotationIconName.StampDynamicConfidential);
    }

    /// <summary>
    /// Relies on first..last being one contiguous run of enum values. For example, with first = 10
    /// and last = 15, index 5 returns 15 and index 6 returns Unknown, as does any negative index
    /// such as the -1 produced by an enum value of 0.
    /// </summary>
    private static AnnotationIconName FromIndex(int index, AnnotationIconName first, AnnotationIconName last)
    {
        if (index < 0 || index > (int)(last) - (int)(first))
            return AnnotationIconName.Unknown;
        else
            return (AnnotationIconName)((int)(first) + index);
    }

    public static bool IsInLegacyRange(this AnnotationIconName name)
    {
        // True only for the underlying values 56 through 60, inclusive at both ends.
        return (int)(name) >= 56 && !((int)(name) > 60);
    }

    public static Size3 GetBounds(this AnnotationIconName name)
    {
        // There is no range check, so a name whose value is outside 0..Entries.Length-1 throws
        // IndexOutOfRangeException.
        return Entries[(int)(name)].Size;
    }

    public static FormField CreateShape(this AnnotationIconName name, PdfDocument document, ColorSpecification2? color, ButtonState state, bool useCache)
    {
        // Returns null when the entry has no variant for the requested state, for example a
        // rollover or down state on an entry built with only a normal name.
        return Entries[(int)(name)].RenderVariant(document, color, state, useCache);
    }

    /// <summary>
    /// Wraps the field two levels deep and returns the outermost wrapper; the original field is not
    /// returned. The field becomes the child of a same-sized inner form that carries a
    /// ColorSpaceResource group. That inner form becomes the child of a new same-sized outer form,
    /// and the style overrides are written onto the outer form's child entry.
    /// </summary>
    public static FormField ApplyStyleOverrides(this FormField field, double? opacity, bool? flag, BinarySequence blendName)
    {
        var document = field.Document;
        var size = field.GetRectangle().GetSize();
        var inner = new FormField(document, size);
        inner.SetAnnotationGroup(new ColorSpaceResource());
        {
            var innerGroup = inner;
            // The group keys are assigned before each child is added, so the key is already
            // present when the child is placed.
            field.SetGroupKey(new ColorValue(InnerGroupName));
            {
                var innerChildren = innerGroup.FieldWidget;
                // Open and Finish bracket each edit of the children; the Add must happen between
                // them.
                innerChildren.Open();
                innerChildren.Children().Add(field, null);
                innerChildren.Finish(false, false);
            }
        }

        {
            // From here on, the field parameter refers to the new outer form, and that form is
            // what the method returns.
            field = new FormField(document, size);
            {
                var outerGroup = field;
                inner.SetGroupKey(new ColorValue(OuterGroupName));
                {
                    var outerChildren = outerGroup.FieldWidget;
                    outerChildren.Open();
                    // The properties belong to the child entry just added, so the overrides apply
                    // to how the inner form is drawn inside the outer one.
                    var properties = outerChildren.Children().Add(inner, null).GetProperties();
                    if (opacity.HasValue)
                    {
                        // The same opacity value goes to two places: FirstPart receives it through
                        // SetValue and SecondPart through SetOpacity.
                        var style = properties.SecondPart();
                        var value = opacity.GetValueOrDefault();
                        properties.FirstPart().SetValue(value);
                        style.SetOpacity(value);
                    }

                    // FifthPart is touched only when flag or blendName is supplied; a null
                    // argument leaves its setting unchanged.
                    if (flag.HasValue)
                        properties.FifthPart().SetFlag(flag.GetValueOrDefault());
                    if (blendName != null)
                        properties.FifthPart().SetName(blendName);
                    outerChildren.Finish(false, false);
                }
            }
        }

        return field;
    }

    private partial struct IconEntry
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly Size3 Size;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly IconVariant[] variants;
        public IconEntry(Size3 size, string normalName, string rolloverName, string downName)
        {
            Size = size;
            // A rollover or down name that is null, or equal to the normal name, leaves its slot
            // null instead of creating a duplicate variant. Those states then have no icon of
            // their own.
            variants = new IconVariant[]{new IconVariant(normalName), rolloverName != null && rolloverName != normalName ? new IconVariant(rolloverName) : null, downName != null && downName != normalName ? new IconVariant(downName) : null};
        }

        public FormField RenderVariant(PdfDocument document, ColorSpecification2? color, ButtonState state, bool useCache)
        {
            // The null-conditional call yields null for an empty slot. A state value of 3 or more,
            // or a negative one, throws IndexOutOfRangeException.
            return variants[(int)(state)]?.GetIcon(document, color, useCache);
        }

        /// <summary>
        /// Colour with one byte per channel. It is used to put a colour into icon names and cache
        /// keys, and to read a colour back out of a name.
        /// </summary>
        internal readonly struct RgbColor : System.IEquatable<RgbColor>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public readonly byte Red;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public readonly byte Green;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public readonly byte Blue;
            private RgbColor(byte red, byte green, byte blue)
            {
                Red = red;
                Green = green;
                Blue = blue;
            }

            public static bool TryFromColor(ColorSpecification2 color, out RgbColor rgb)
            {
                byte red, green, blue;
                // On failure the out value is the default colour (0,0,0), so callers must check
                // the return value and not the colour.
                if (color.TryGetRgbBytes(out red, out green, out blue))
                {
                    rgb = new RgbColor(red, green, blue);
                    return true;
                }

                rgb = default(RgbColor);
                return false;
            }

            public ColorSpecification2 ToColor()
            {
                // Scales each byte into 0..1; for example, 255 gives 1.0 and 128 gives about
                // 0.502.
                return ColorSpecification2.FromRgb(Red / 255.0, Green / 255.0, Blue / 255.0);
            }

            public System.Text.StringBuilder AppendTo(System.Text.StringBuilder builder)
            {
                // Writes the channels as decimal numbers separated by colons, for example
                // 255:0:128. This is the format TryParseRgb reads back.
                return builder.Append(Red).Append(':').Append(Green).Append(':').Append(Blue);
            }

            /// <summary>
            /// Expects the colour after the last '+', as red:green:blue ending at the next '-'; for
            /// example, "x+10:20:30-y" yields (10,20,30). It returns false with the default colour
            /// when there is no '+', a separator is missing, or a part is not a plain decimal from
            /// 0 to 255. NumberStyles.None rejects signs and spaces, and byte parsing rejects
            /// values above 255.
            /// </summary>
            public static bool TryParseRgb(string text, out RgbColor rgb)
            {
                rgb = default(RgbColor);
                var start = text.LastIndexOf('+') + 1;
                if (start > 0)
                {
                    // IndexOf returns -1 when the separator is absent, so the end > 0 test also
                    // catches a missing separator.
                    var end = text.IndexOf(':', start);
                    byte red;
                    if (end > 0 && byte.TryParse(text.Substring(start, end - start), System.Globalization.NumberStyles.None, System.Globalization.NumberFormatInfo.InvariantInfo, out red))
                    {
                        start = end + 1;
                        end = text.IndexOf(':', start);
                        byte green;
                        if (end > 0 && byte.TryParse(text.Substring(start, end - start), System.Globalization.NumberStyles.None, System.Globalization.NumberFormatInfo.InvariantInfo, out green))
                        {
                            start = end + 1;
                            end = text.IndexOf('-', start);
                            byte blue;
                            if (end > 0 && byte.TryParse(text.Substring(start, end - start), System.Globalization.NumberStyles.None, System.Globalization.NumberFormatInfo.InvariantInfo, out blue))
                            {
                                rgb = new RgbColor(red, green, blue);
                                return true;
                            }
                        }
                    }
                }

                return false;
            }

            public override bool Equals(object obj)
            {
                return obj is RgbColor other && Equals(other);
            }

            public bool Equals(RgbColor other)
            {
                return Red == other.Red && Green == other.Green && Blue == other.Blue;
            }

            public override int GetHashCode()
            {
                // Each channel occupies its own byte of the hash, so distinct colours never
                // collide; for example, (1,2,3) gives 1 + 512 + 196608 = 197121.
                return Red | (Green << 8) | (Blue << 16);
            }

            public override string ToString()
            {
                return Red.ToString(System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(-1060707658) + Green.ToString(System.Globalization.CultureInfo.InvariantCulture) + Blue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            public static bool operator ==(RgbColor left, RgbColor right)
            {
                // Equality is by value on all three channels, matching Equals and GetHashCode.
                return left.Equals(right);
            }

            public static bool operator !=(RgbColor left, RgbColor right)
            {
                return !(left == right);
            }
        }

        internal sealed partial class IconVariant
        {
            /// <summary>
            /// Resource name of this variant; it may carry a colour between its last '+' and the
            /// following '-'.
            /// </summary>
            private readonly string name;
            /// <summary>
            /// Filled lazily by GetTemplate, together with hasTemplateColor and templateColor.
            /// </summary>
            private FormField template;
            private bool hasTemplateColor;
            private RgbColor templateColor;
            public IconVariant(string name)
            {
                this.name = name;
            }

            /// <summary>
            /// With useCache, the icon is looked up in the document's icon cache. The key is the
            /// plain name, or the name with the requested colour put in place of its colour part.
            /// On a miss, a new icon is created and stored under that key, so later calls for the
            /// same name and colour reuse it. Without useCache, a new icon is created on every
            /// call. A null colour, or one that TryFromColor cannot convert, is treated as no
            /// colour.
            /// </summary>
            public FormField GetIcon(PdfDocument document, ColorSpecification2? color, bool useCache)
            {
                var rgb = default(RgbColor);
                var hasColor = color.HasValue && RgbColor.TryFromColor(color.GetValueOrDefault(), out rgb);
                FormField icon;
                if (useCache)
                {
                    var cache = document.GetPageTree().GetIconCache();
                    var key = hasColor ? CreateKey(name, rgb) : CreateKey(name);
                    if (!cache.TryGetValue(key, out icon))
                        cache.AddPair(key, icon = CreateIcon(document, hasColor, rgb));
                }
                else
                    icon = CreateIcon(document, hasColor, rgb);

                return icon;
            }

            private FormField GetTemplate()
            {
                // The unlocked check skips the lock once the template is loaded. The second check
                // inside the lock stops two racing threads from both loading it.
                if (template == null)
                {
                    lock (EmbeddedResources.Data)
                    {
                        if (template == null)
                        {
                            // The template comes from the icon cache of the embedded resource
                            // document, keyed by the plain name.
                            template = EmbeddedResources.Data.GetPageTree().GetIconCache()[CreateKey(name)];
                            // Records whether the variant's own name already carries a colour, and
                            // which colour it is.
                            hasTemplateColor = RgbColor.TryParseRgb(name, out templateColor);
                        }
                    }
                }

                return template;
            }

            private static PdfString CreateKey(string text)
            {
                // Builds a literal PDF string in the default encoding; this is the form of key the
                // icon caches use.
                return PdfString.Create(text, (CodecKind)EncodingBase.GetDefault(), StringEncoding.Literal);
            }

            private static PdfString CreateKey(string text, RgbColor color)
            {
                // Pooled builder; ToStringAndRelease returns it to the pool, so it must not be
                // used after that call.
                var builder = StringBuilderPool.Acquire(16);
                // Everything up to and including the last '+' is kept. With no '+', start is 0 and
                // nothing is copied before the colour.
                var start = text.LastIndexOf('+') + 1;
                builder.Append(text, 0, start);
                color.AppendTo(builder);
                // The rest of the name, from the '-' that follows the colour, is handed to
                // StringPatcher.AppendTail. Names that differ only in colour therefore get keys
                // that differ only in that part.
                StringPatcher.AppendTail(builder, text, text.IndexOf('-', start));
                return CreateKey(StringBuilderPool.ToStringAndRelease(builder));
            }
        }
    }
}
