/*
 * Wraps an annotation's dictionary and reads and writes its appearance-related entries: the
 * appearance dictionary AP and state AS, colours C and IC, opacities ca and CA, blend mode, the
 * Border array and BS, BE and MK sub-dictionaries, DA and Q. Most property setters compare with
 * the current value, write the entry and call OnChanged. OnChanged marks this instance dirty and
 * registers it with the document as the single pending appearance, first updating whichever one
 * was pending before. Update then regenerates the appearance through the derived class's
 * UpdateCore, or removes AP when the annotation is hidden or is a Popup or Projection. Sub-objects
 * are cloned before editing when they are indirect, and are removed again once they return to
 * their default state. The static Draw helpers build background, border, clip and text-and-icon
 * content for UpdateCore implementations. BeginInit and EndInit postpone regeneration while
 * several properties change.
 */
using GemBox.Drawing;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.FontTables;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GemBox.Pdf.Annotations
{
    /// <summary>
    /// Derived classes supply UpdateCore, which builds the appearance streams; this base class owns
    /// the dirty tracking and the shared entry accessors that UpdateCore reads.
    /// </summary>
    internal abstract class PdfAppearance
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfName CustomName = PdfName.Intern("Custom");

        #region Entries

        /// <summary>
        /// Entry descriptors give each key its allowed value type, minimum PDF version and optional
        /// flag; the properties below pass them to GetValue and to the dictionary indexer instead
        /// of raw key names.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo APEntryInfo =
            new PdfDictionaryEntryInfo("AP", PdfValueTypes.Dictionary, 391, PdfVersion.PDF_1_2, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ASEntryInfo =
            new PdfDictionaryEntryInfo("AS", PdfValueTypes.Name, 392, PdfVersion.PDF_1_2, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo BorderEntryInfo =
            new PdfDictionaryEntryInfo("Border", PdfValueTypes.Array, 392, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo CEntryInfo =
            new PdfDictionaryEntryInfo("C", PdfValueTypes.Array, 392, PdfVersion.PDF_1_1, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ICEntryInfo =
            new PdfDictionaryEntryInfo("IC", PdfValueTypes.Array, 406, PdfVersion.PDF_1_4, PdfValueOptions.Optional, null);

        /// <summary>
        /// Lowercase ca is the fill (non-stroking) opacity and uppercase CA the stroke opacity;
        /// FillOpacityCore and StrokeOpacityCore keep the two consistent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo caEntryInfo =
            new PdfDictionaryEntryInfo("ca", PdfValueTypes.Number, 0, PdfVersion.PDF_2_0, PdfValueOptions.Optional, null);

         [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo CAEntryInfo =
            new PdfDictionaryEntryInfo("CA", PdfValueTypes.Number, 0, PdfVersion.PDF_2_0, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo BMEntryInfo =
            new PdfDictionaryEntryInfo("BM", PdfValueTypes.Name, 0, PdfVersion.PDF_2_0, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo BSEntryInfo =
            new PdfDictionaryEntryInfo("BS", PdfValueTypes.Dictionary, 394, PdfVersion.PDF_1_2, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo BEEntryInfo =
            new PdfDictionaryEntryInfo("BE", PdfValueTypes.Dictionary, 395, PdfVersion.PDF_1_5, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo MKEntryInfo =
            new PdfDictionaryEntryInfo("MK", PdfValueTypes.Dictionary, 416, PdfVersion.PDF_1_2, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfDictionaryEntryInfo DAEntryInfo =
            new PdfDictionaryEntryInfo("DA", PdfValueTypes.String, 442, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfDictionaryEntryInfo QEntryInfo =
            new PdfDictionaryEntryInfo("Q", PdfValueTypes.Number, 442, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        /// <summary>
        /// Indexed by (int)PdfAppearanceTrigger everywhere in this class, and IsValid looks up the
        /// Normal trigger expecting the N key, so the order of these three entries must follow the
        /// enum's values. Only N is required; each entry may hold a stream or a dictionary of
        /// streams keyed by state name.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo[] AppearanceDictionaryEntryInfos =
            new PdfDictionaryEntryInfo[3]
            {
                new PdfDictionaryEntryInfo("N", PdfValueTypes.Dictionary | PdfValueTypes.Stream, 397, PdfVersion.PDF_1_0, PdfValueOptions.Required, null),
                new PdfDictionaryEntryInfo("R", PdfValueTypes.Dictionary | PdfValueTypes.Stream, 397, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null),
                new PdfDictionaryEntryInfo("D", PdfValueTypes.Dictionary | PdfValueTypes.Stream, 397, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null)
            };

        #endregion

        /// <summary>
        /// The annotation dictionary; its AttachedObject is the PdfAnnotation and its Root's
        /// AttachedObject is the owning PdfDocument.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfDictionary dictionary;

        /// <summary>
        /// Created on first use by the Text property and kept for the lifetime of this appearance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfTextAppearance text;

        /// <summary>
        /// Set by BeginInit and cleared by EndInit. While it is true, OnChanged only raises the
        /// dirty flag without registering with the document, and Update does nothing unless forced.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isInitializing;

        /// <summary>
        /// Dirty flag. The first OnChanged after a regeneration sets it; Update clears it when it
        /// regenerates, and EndInit(false) clears it without regenerating.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isChanged;

        private protected PdfAppearance(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        /// <summary>
        /// Yields null when the dictionary has no root. OnChanged and Update dereference the result
        /// directly, so both need the dictionary to belong to a document.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfDocument Document => (PdfDocument)this.dictionary.Root?.AttachedObject;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfAnnotation Annotation => (PdfAnnotation)this.dictionary.AttachedObject;

        /// <summary>
        /// An annotation with empty bounds counts as hidden, and Update then clears its AP instead
        /// of calling UpdateCore.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsVisible => !this.Annotation.Bounds.IsEmpty;

        /// <summary>
        /// Lazily creates the text helper on first access, passing this instance so the helper can
        /// work with this appearance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfTextAppearance Text => this.text ?? (this.text = new PdfTextAppearance(this.Document, this));

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfFontFace DefaultFontFace => PdfFonts.GetStandardFontFace("Helvetica");

        /// <summary>
        /// Zero is returned as the default size; in a DA string a font size of zero means the text
        /// is auto-sized.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double DefaultFontSize => 0d;

        /// <summary>
        /// Raw access to the default appearance string. Unlike the Core properties, this setter
        /// does not call OnChanged.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual PdfString DA
        {
            get => this.dictionary.GetValue<PdfString>(DAEntryInfo);
            set => this.dictionary[DAEntryInfo] = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual int? Q
        {
            get => this.dictionary.GetValue<PdfInteger>(QEntryInfo)?.Value;
            // Writes null when the value is null, which is the same value Clear uses to drop AP. A
            // value such as 2 is stored as a PdfInteger.
            set => this.dictionary[QEntryInfo] = value != null ? PdfInteger.Create(value.GetValueOrDefault()) : null;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfBorder Border
        {
            // Wraps the stored array in a PdfBorder obtained with GetOrCreateAttachedObject, so
            // repeated reads of the same array go through that one accessor.
            get => this.dictionary.GetValue<PdfArray>(BorderEntryInfo)?.GetOrCreateAttachedObject<PdfBorder>();
            set => this.dictionary[BorderEntryInfo] = value != null ? value.Source.AsSettable() : null;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfArray C
        {
            get => this.dictionary.GetValue<PdfArray>(CEntryInfo);
            set => this.dictionary[CEntryInfo] = value?.AsSettable();
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfArray IC
        {
            get => this.dictionary.GetValue<PdfArray>(ICEntryInfo);
            set => this.dictionary[ICEntryInfo] = value?.AsSettable();
        }

        /// <summary>
        /// The colour is stored as the C array and read back through PdfColor.FromArray. Setting
        /// null writes null and then raises OnChanged.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfColor? ColorCore
        {
            get => PdfColor.FromArray(this.C);
            set
            {
                // The comparison skips both the rewrite and OnChanged when the colour is
                // unchanged, so assigning the current colour does not trigger a regeneration.
                if (value != this.ColorCore)
                {
                    this.C = value?.ToArray();
                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfColor? InteriorColorCore
        {
            get => PdfColor.FromArray(this.IC);
            set
            {
                if (value != this.InteriorColorCore)
                {
                    this.IC = value?.ToArray();
                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected double FillOpacityCore
        {
            // When ca is absent, the fill opacity falls back to the stroke opacity, so a single CA
            // entry governs both.
            get => this.dictionary.GetValue<PdfNumber>(caEntryInfo)?.Value ?? this.StrokeOpacityCore;
            set
            {
                if (value != this.FillOpacityCore)
                {
                    // ca is stored only when it differs from the stroke opacity. For example, with
                    // CA at 0.5, setting the fill to 0.5 removes ca and the getter still returns
                    // 0.5 through the fallback.
                    this.dictionary[caEntryInfo] = value != this.StrokeOpacityCore ? PdfNumber.Create(value) : null;
                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected double StrokeOpacityCore
        {
            // An absent CA means fully opaque, 1.
            get => this.dictionary.GetValue<PdfNumber>(CAEntryInfo)?.Value ?? 1d;
            set
            {
                // Changing the stroke opacity must not change the effective fill opacity, which
                // may itself be coming from CA through the fallback; the old value is captured for
                // that reason.
                double oldValue = this.StrokeOpacityCore;
                if (value != oldValue)
                {
                    // A value of 1 is the default, so the entry is dropped rather than stored.
                    this.dictionary[CAEntryInfo] = value != 1d ? PdfNumber.Create(value) : null;

                    // When ca exists and now equals the new stroke opacity, it is redundant and is
                    // removed. Example: ca 0.5 and CA 1; setting the stroke to 0.5 removes ca, and
                    // the fill still reads 0.5.
                    if (this.dictionary.ContainsKey(caEntryInfo.Key))
                    {
                        if (this.FillOpacityCore == value)
                            this.dictionary.Remove(caEntryInfo.Key);
                    }
                    else
                    {
                        // When ca was absent, the fill had been inheriting the old stroke opacity.
                        // Pinning that old value keeps it: with no entries, setting the stroke to
                        // 0.5 stores CA 0.5 and ca 1.
                        this.dictionary.Add(caEntryInfo.Key, PdfNumber.Create(oldValue));
                    }

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfName BlendModeCore
        {
            get => this.dictionary.GetValue<PdfName>(BMEntryInfo);
            set
            {
                // Null-aware comparison: a non-null value is compared with Equals, and a null
                // value differs only when a blend mode is currently set.
                if ((value != null ? !value.Equals(this.BlendModeCore) : this.BlendModeCore != null))
                {
                    this.dictionary[BMEntryInfo] = value;
                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfBorderStyleDictionary BorderStyleDictionary
        {
            // The BS dictionary, exposed as PdfBorderStyleDictionary; when present it takes
            // precedence over the Border array for width, style and dash pattern in the getters
            // below.
            get => this.dictionary.GetValue<PdfDictionary>(BSEntryInfo)?.GetOrCreateAttachedObject<PdfBorderStyleDictionary>();
            set => this.dictionary[BSEntryInfo] = value != null ? value.Dictionary.AsSettable() : null;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfBorderEffect BorderEffect
        {
            get => this.dictionary.GetValue<PdfDictionary>(BEEntryInfo)?.GetOrCreateAttachedObject<PdfBorderEffect>();
            set => this.dictionary[BEEntryInfo] = value != null ? value.Dictionary.AsSettable() : null;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfAppearanceCharacteristics Characteristics
        {
            get => this.dictionary.GetValue<PdfDictionary>(MKEntryInfo)?.GetOrCreateAttachedObject<PdfAppearanceCharacteristics>();
            set => this.dictionary[MKEntryInfo] = value != null ? value.Dictionary.AsSettable() : null;
        }

        /// <summary>
        /// Returns a Border array that the caller may modify. An indirect array may be referenced
        /// from other objects, so it is cloned and the clone is stored before any edit. A new array
        /// is seeded with BS's width and dash pattern so both entries keep describing the same
        /// border.
        /// </summary>
        private PdfBorder SetBorder()
        {
            var border = this.Border;
            if (border != null)
            {
                if (border.array.Indirect != null)
                    this.Border = border = border.array.Clone().GetOrCreateAttachedObject<PdfBorder>();
            }
            else
            {
                this.Border = border = PdfBorder.Create();

                var bsDictionary = this.BorderStyleDictionary;
                if (bsDictionary != null)
                {
                    border.Width = bsDictionary.Width;
                    border.DashPattern = bsDictionary.DashPattern;
                }
            }
            return border;
        }

        /// <summary>
        /// Counterpart of SetBorder for BS: it clones an indirect dictionary, or creates a new one
        /// seeded from the Border array's width and dash pattern.
        /// </summary>
        private PdfBorderStyleDictionary SetBorderStyleDictionary()
        {
            var bsDictionary = this.BorderStyleDictionary;
            if (bsDictionary != null)
            {
                if (bsDictionary.Dictionary.Indirect != null)
                    this.BorderStyleDictionary = bsDictionary = bsDictionary.Dictionary.Clone().GetOrCreateAttachedObject<PdfBorderStyleDictionary>();
            }
            else
            {
                this.BorderStyleDictionary = bsDictionary = PdfBorderStyleDictionary.Create();

                var border = this.Border;
                if (border != null)
                {
                    bsDictionary.Width = border.Width;
                    bsDictionary.DashPattern = border.DashPattern;
                }
            }
            return bsDictionary;
        }

        /// <summary>
        /// Returns an editable BE dictionary, cloning an indirect one or creating a new one, with
        /// no seeding.
        /// </summary>
        private PdfBorderEffect SetBorderEffect()
        {
            var be = this.BorderEffect;
            if (be != null)
            {
                if (be.Dictionary.Indirect != null)
                    this.BorderEffect = be = be.Dictionary.Clone().GetOrCreateAttachedObject<PdfBorderEffect>();
            }
            else
            {
                this.BorderEffect = be = PdfBorderEffect.Create();
            }
            return be;
        }

        /// <summary>
        /// Returns an editable MK dictionary in the same way; every characteristics setter below
        /// goes through it before writing.
        /// </summary>
        private PdfAppearanceCharacteristics SetCharacteristics()
        {
            var mk = this.Characteristics;
            if (mk != null)
            {
                if (mk.Dictionary.Indirect != null)
                    this.Characteristics = mk = mk.Dictionary.Clone().GetOrCreateAttachedObject<PdfAppearanceCharacteristics>();
            }
            else
            {
                this.Characteristics = mk = PdfAppearanceCharacteristics.Create();
            }
            return mk;
        }

        /// <summary>
        /// The corner radius is kept only in the Border array; 0 is the default when no array
        /// exists.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected double BorderRadiusXCore
        {
            get => this.Border?.RadiusX ?? 0d;
            set
            {
                if (value != this.BorderRadiusXCore)
                {
                    var border = this.SetBorder();

                    border.RadiusX = value;
                    // Once the radius is back to 0 and nothing else in the array differs from the
                    // defaults, the whole Border entry is dropped.
                    if (value == 0d && border.IsDefault)
                        this.Border = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected double BorderRadiusYCore
        {
            get => this.Border?.RadiusY ?? 0d;
            set
            {
                if (value != this.BorderRadiusYCore)
                {
                    var border = this.SetBorder();

                    border.RadiusY = value;
                    if (value == 0d && border.IsDefault)
                        this.Border = null;

                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Reads BS's width first, then the Border array's width, and finally defaults to 1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double BorderWidthCore
        {
            get
            {
                var bsDictionary = this.BorderStyleDictionary;
                return bsDictionary == null ? this.Border?.Width ?? 1d : bsDictionary.Width;
            }
            private protected set
            {
                // Zero is accepted; GetBorderPadding and DrawBorder then produce no padding and no
                // border.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");

                if (value != this.BorderWidthCore)
                {
                    // The width is written to both BS and Border so that readers of either entry
                    // see the same value.
                    var bsDictionary = this.SetBorderStyleDictionary();
                    bsDictionary.Width = value;

                    var border = this.SetBorder();
                    border.Width = value;

                    // 1 is the default width, so after resetting to 1 either entry is removed if
                    // nothing else in it is set.
                    if (value == 1d)
                    {
                        if (bsDictionary.IsDefault)
                            this.BorderStyleDictionary = null;

                        if (border.IsDefault)
                            this.Border = null;
                    }

                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// BS's style entry wins. Without it, the style is inferred from the Border array: a
        /// non-solid dash pattern reads as Dashed, and everything else reads as Solid.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfBorderStyle BorderStyleCore
        {
            get
            {
                var style = this.BorderStyleDictionary?.Style;
                return style != null ? style.GetValueOrDefault() : (this.Border?.DashPattern ?? PdfLineDashPatterns.Solid) != PdfLineDashPatterns.Solid ? PdfBorderStyle.Dashed : PdfBorderStyle.Solid;
            }
            private protected set
            {
                if (value != this.BorderStyleCore)
                {
                    var bsDictionary = this.SetBorderStyleDictionary();
                    // Because the getter infers Dashed from a dashed Border pattern, leaving the
                    // entry empty in that case would read back as Dashed; Solid is therefore
                    // stored explicitly only when the pattern is dashed, and any other style is
                    // always stored.
                    bsDictionary.Style = value != PdfBorderStyle.Solid || (this.Border?.DashPattern ?? PdfLineDashPatterns.Solid) != PdfLineDashPatterns.Solid ? value : (PdfBorderStyle?)null; // Set Solid only if pattern is dashed.
                    if (value == PdfBorderStyle.Solid && bsDictionary.IsDefault)
                        this.BorderStyleDictionary = null;

                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Resolved with the same precedence as the width: BS, then Border, then a solid pattern.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfLineDashPattern BorderDashPatternCore
        {
            get
            {
                var bsDictionary = this.BorderStyleDictionary;
                return bsDictionary == null ? this.Border?.DashPattern ?? PdfLineDashPatterns.Solid : bsDictionary.DashPattern;
            }
            set
            {
                if (value != this.BorderDashPatternCore)
                {
                    var bsDictionary = this.SetBorderStyleDictionary();
                    bsDictionary.DashPattern = value;
                    // BS is removed when it holds nothing beyond defaults.
                    if (bsDictionary.IsDefault)
                        this.BorderStyleDictionary = null;

                    // The pattern is also mirrored into Border, so BorderStyleCore's fallback and
                    // readers of the Border entry stay consistent once BS is removed.
                    var border = this.SetBorder();
                    border.DashPattern = value;
                    if (value == PdfLineDashPatterns.Solid && border.IsDefault)
                        this.Border = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected bool BorderIsCloudyCore
        {
            // Cloudy effect and intensity live only in the BE dictionary, which defaults to no
            // cloud and intensity 0 when absent.
            get => this.BorderEffect?.IsCloudy ?? false;
            set
            {
                if (value != this.BorderIsCloudyCore)
                {
                    var be = this.SetBorderEffect();

                    be.IsCloudy = value;
                    if (value == false && be.IsDefault)
                        this.BorderEffect = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected double BorderCloudyIntensityCore
        {
            get => this.BorderEffect?.Intensity ?? 0d;
            set
            {
                if (value != this.BorderCloudyIntensityCore)
                {
                    var be = this.SetBorderEffect();

                    be.Intensity = value;
                    if (value == 0d && be.IsDefault)
                        this.BorderEffect = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected int OrientationCore
        {
            // Rotation stored in MK, defaulting to 0.
            get => (int?)this.Characteristics?.Rotate ?? 0;
            set
            {
                if (value != this.OrientationCore)
                {
                    // Any multiple of 90 is accepted, including negative ones and values above
                    // 270, because -90 % 90 and 450 % 90 are both 0; 45 throws. The check only
                    // runs once the value differs from the current one.
                    if (value % 90 != 0)
                        throw new ArgumentException(Messages.ValueMustBeMultipleOf(90), nameof(value));

                    var mk = this.SetCharacteristics();
                    mk.Rotate = value;
                    if (value == 0 && mk.IsDefault)
                        this.Characteristics = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfColor? BorderColorCore
        {
            // Border and background colours are stored in MK; null means the colour is not set,
            // and setting null can let MK be removed.
            get => this.Characteristics?.BorderColor;
            set
            {
                if (value != this.BorderColorCore)
                {
                    var mk = this.SetCharacteristics();
                    mk.BorderColor = value;
                    if (value == null && mk.IsDefault)
                        this.Characteristics = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfColor? BackgroundColorCore
        {
            get => this.Characteristics?.BackgroundColor;
            set
            {
                if (value != this.BackgroundColorCore)
                {
                    var mk = this.SetCharacteristics();
                    mk.BackgroundColor = value;
                    if (value == null && mk.IsDefault)
                        this.Characteristics = null;

                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Caption text per trigger, read from MK; null when MK is absent.
        /// </summary>
        private protected PdfString GetTextCore(PdfAppearanceTrigger trigger)
        {
            return this.Characteristics?.GetText(trigger);
        }

        private protected void SetTextCore(PdfAppearanceTrigger trigger, PdfString value)
        {
            // EqualityComparer handles null on either side, so setting null when no caption exists
            // is a no-op.
            if (!EqualityComparer<PdfString>.Default.Equals(value, this.GetTextCore(trigger)))
            {
                var mk = this.SetCharacteristics();
                mk.SetText(trigger, value);
                if (value == null && mk.IsDefault)
                    this.Characteristics = null;

                this.OnChanged();
            }
        }

        private protected PdfForm GetIconCore(PdfAppearanceTrigger trigger)
        {
            return this.Characteristics?.GetIcon(trigger);
        }

        private protected void SetIconCore(PdfAppearanceTrigger trigger, PdfForm value)
        {
            if (value != this.GetIconCore(trigger))
            {
                var mk = this.SetCharacteristics();
                // The form is passed through CloneIfNeeded with this document before it is stored
                // in MK.
                mk.SetIcon(trigger, value?.CloneIfNeeded(this.Document));
                if (value == null && mk.IsDefault)
                    this.Characteristics = null;

                this.OnChanged();
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfScaleCondition IconScaleConditionCore
        {
            // Defaults when MK is absent: the icon scales Always, proportionally, without fitting
            // to bounds, at PdfIconFit.CenterAlignment. Each setter removes MK when it returns to
            // that default and MK has nothing else set.
            get => this.Characteristics?.IconScaleCondition ?? PdfScaleCondition.Always;
            set
            {
                if (value != this.IconScaleConditionCore)
                {
                    var mk = this.SetCharacteristics();
                    mk.IconScaleCondition = value;
                    if (value == PdfScaleCondition.Always && mk.IsDefault)
                        this.Characteristics = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected bool IconScaleProportionalCore
        {
            get => this.Characteristics?.IconScaleProportional ?? true;
            set
            {
                if (value != this.IconScaleProportionalCore)
                {
                    var mk = this.SetCharacteristics();
                    mk.IconScaleProportional = value;
                    if (value == true && mk.IsDefault)
                        this.Characteristics = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected bool IconFitToBoundsCore
        {
            get => this.Characteristics?.IconFitToBounds ?? false;
            set
            {
                if (value != this.IconFitToBoundsCore)
                {
                    var mk = SetCharacteristics();
                    mk.IconFitToBounds = value;
                    if (value == false && mk.IsDefault)
                        this.Characteristics = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfPoint IconAlignmentCore
        {
            get => this.Characteristics?.IconAlignment ?? PdfIconFit.CenterAlignment;
            set
            {
                if (value != this.IconAlignmentCore)
                {
                    // Both coordinates are fractions of the free space, so each must lie in [0,
                    // 1]. For example, (0.5, 1.2) throws, and the check happens only when the
                    // value differs from the current one.
                    if (value.X < 0 || value.X > 1 || value.Y < 0 || value.Y > 1)
                        throw new ArgumentOutOfRangeException(nameof(value), Messages.ArgumentOutOfRange(0, 1));

                    var mk = this.SetCharacteristics();
                    mk.IconAlignment = value;
                    if (value == PdfIconFit.CenterAlignment && mk.IsDefault)
                        this.Characteristics = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfTextPlacement TextPlacementCore
        {
            // The placement defaults to TextOnly when MK is absent.
            get => this.Characteristics?.TextPlacement ?? PdfTextPlacement.TextOnly;
            set
            {
                if (value != this.TextPlacementCore)
                {
                    var mk = this.SetCharacteristics();
                    mk.TextPlacement = value;
                    if (value == PdfTextPlacement.TextOnly && mk.IsDefault)
                        this.Characteristics = null;

                    this.OnChanged();
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfColor FontColorCore
        {
            // The font properties delegate to the text helper, whose Set methods report whether
            // anything changed; OnChanged is raised only in that case.
            get => this.Text.Color;
            set
            {
                if (this.Text.SetColor(value))
                    this.OnChanged();
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected double FontSizeCore
        {
            get => this.Text.FontSize;
            set
            {
                if (this.Text.SetFontSize(value))
                    this.OnChanged();
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfFontFace FontFaceCore
        {
            get => this.Text.FontFace;
            set
            {
                if (this.Text.SetFontFace(value))
                    this.OnChanged();
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfFont FontCore
        {
            get => this.Text.Font;
            set
            {
                if (this.Text.SetFont(value))
                    this.OnChanged();
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfTextAlignment TextAlignmentCore
        {
            get => this.Text.Alignment;
            set
            {
                if (this.Text.SetAlignment(value))
                    this.OnChanged();
            }
        }

        /// <summary>
        /// Returns the inset taken by the border. There is none unless a border colour is set or
        /// ignoreColor is passed, and none when the width is 0. Inset and Beveled double the width,
        /// because DrawBorder paints their bevel band between width and twice width: a Beveled
        /// border of width 1.5 gives 3 on each side.
        /// </summary>
        private protected Thickness GetBorderPadding(bool ignoreColor = false)
        {
            if (ignoreColor || this.BorderColorCore != null)
            {
                var width = this.BorderWidthCore;
                if (width > 0d)
                {
                    switch (this.BorderStyleCore)
                    {
                        case PdfBorderStyle.Inset:
                        case PdfBorderStyle.Beveled:
                            return new Thickness(width * 2);
                        default:
                            return new Thickness(width);
                    }
                }
            }
            return new Thickness(0);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected Thickness BorderPadding => this.GetBorderPadding();

        /// <summary>
        /// Reads AS into a PdfAppearanceState; a missing AS gives a state with a null name. The
        /// setter writes the name directly and does not raise OnChanged.
        /// </summary>
        public PdfAppearanceState State
        {
            get => new PdfAppearanceState((PdfName)this.dictionary[ASEntryInfo]);
            set => this.dictionary[ASEntryInfo] = value.value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfDictionary AP
        {
            get => this.dictionary.GetValue<PdfDictionary>(APEntryInfo);
            // A null value removes AP, which is how Clear drops all generated appearances.
            set => this.dictionary[APEntryInfo] = value?.AsSettable();
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsValid
        {
            get
            {
                // Update runs first so that pending property changes are regenerated before AP is
                // inspected. Having no AP at all still counts as valid.
                this.Update();
                var ap = this.AP;
                return ap == null || ap.ContainsKey(AppearanceDictionaryEntryInfos[(int)PdfAppearanceTrigger.Normal].Key);
            }
        }

        /// <summary>
        /// Runs Update first, then returns every state and form pair for the trigger. A bare stream
        /// yields one pair with the empty state, and a sub-dictionary yields one pair per state
        /// name. A missing AP or trigger entry yields an empty array.
        /// </summary>
        public ICollection<KeyValuePair<PdfAppearanceState, PdfForm>> Get(PdfAppearanceTrigger trigger)
        {
            this.Update();

            var ap = this.AP;
            if (ap == null)
                return Empty<KeyValuePair<PdfAppearanceState, PdfForm>>.Array;

            var triggerObj = ap[AppearanceDictionaryEntryInfos[(int)trigger]];
            if (triggerObj == null)
                return Empty<KeyValuePair<PdfAppearanceState, PdfForm>>.Array;

            if (triggerObj.ObjectType == PdfBasicObjectType.Stream)
            {
                return new KeyValuePair<PdfAppearanceState, PdfForm>[]
                {
                    new KeyValuePair<PdfAppearanceState, PdfForm>(PdfAppearanceState.Empty, ((PdfStream)triggerObj).Dictionary.GetOrCreateAttachedObject<PdfForm>())
                };
            }
            else
            {
                var triggerDir = (PdfDictionary)triggerObj;
                // The array is sized to the sub-dictionary's count. Each value is cast to an
                // indirect reference to a stream, which is the shape the Set methods below write.
                var result = new KeyValuePair<PdfAppearanceState, PdfForm>[triggerDir.Count];

                int index = 0;
                foreach (var e in triggerDir)
                {
                    result[index++] = new KeyValuePair<PdfAppearanceState, PdfForm>(new PdfAppearanceState(e.Key),
                        ((PdfStream)((PdfIndirectObject)e.Value).Value).Dictionary.GetOrCreateAttachedObject<PdfForm>());
                }

                return result;
            }
        }

        /// <summary>
        /// A bare stream matches only the empty state, and a state sub-dictionary matches only a
        /// named state. A mismatch or a missing entry returns null.
        /// </summary>
        public PdfForm Get(PdfAppearanceTrigger trigger, PdfAppearanceState state)
        {
            this.Update();

            var ap = this.AP;
            if (ap == null)
                return null;

            var triggerObj = ap[AppearanceDictionaryEntryInfos[(int)trigger]];
            if (triggerObj == null)
                return null;

            if (triggerObj.ObjectType == PdfBasicObjectType.Stream)
            {
                if (state.value != null)
                    return null;

                return ((PdfStream)triggerObj).Dictionary.GetOrCreateAttachedObject<PdfForm>();
            }
            else
            {
                if (state.value != null && ((PdfDictionary)triggerObj).TryGetValue(state.value, out PdfBasicObject streamObj))
                    return ((PdfStream)((PdfIndirectObject)streamObj).Value).Dictionary.GetOrCreateAttachedObject<PdfForm>();
                else
                    return null;
            }
        }

        /// <summary>
        /// The normal appearance for the current AS, which is typically what a viewer shows.
        /// </summary>
        public PdfForm Get()
        {
            return this.Get(PdfAppearanceTrigger.Normal, this.State);
        }

        /// <summary>
        /// Replaces the whole trigger entry. A null or empty collection removes the entry, and AP
        /// too when it becomes empty. A single pair with an empty state is stored as a bare stream.
        /// Any other input becomes a sub-dictionary keyed by state name that references each form's
        /// stream indirectly. This method writes AP directly, without OnChanged or Update.
        /// </summary>
        public void Set(PdfAppearanceTrigger trigger, ICollection<KeyValuePair<PdfAppearanceState, PdfForm>> value)
        {
            if (value == null)
                value = Empty<KeyValuePair<PdfAppearanceState, PdfForm>>.Array;

            var ap = this.AP;
            if (ap != null)
            {
                // An indirect AP may be referenced from elsewhere, so it is cloned before editing
                // and the clone is stored.
                if (ap.Indirect != null)
                    this.AP = ap = ap.Clone();
            }
            else
            {
                // With no AP and nothing to add, the method returns early instead of creating an
                // empty AP.
                if (value.Count == 0)
                    return;

                this.AP = ap = PdfDictionary.Create(1);
            }

            if (value.Count == 0)
            {
                // Thanks to short-circuiting, AP is dropped only when the trigger entry actually
                // existed and was the last one.
                if (ap.Remove(AppearanceDictionaryEntryInfos[(int)trigger].Key) && ap.Count == 0)
                    this.AP = null;
            }
            else
            {
                if (value.Count == 1)
                {
                    // The foreach reaches the only element of the collection. A named state falls
                    // through, so even one named pair is stored in a sub-dictionary.
                    foreach (var e in value)
                    {
                        if (e.Key.value == null)
                        {
                            ap[AppearanceDictionaryEntryInfos[(int)trigger]] = e.Value.Dictionary.ParentStream;
                            return;
                        }
                    }
                }

                // The sub-dictionary is always rebuilt from scratch, discarding any states the
                // trigger held before.
                var triggerDir = PdfDictionary.Create(value.Count);
                foreach (var e in value)
                    triggerDir.Add(e.Key.value, e.Value.Dictionary.ParentStream.IndirectParent);

                ap[AppearanceDictionaryEntryInfos[(int)trigger]] = triggerDir;
            }
        }

        /// <summary>
        /// Sets or removes the form for one trigger and state, leaving other states intact; a null
        /// value means remove. Like the collection overload, it writes AP directly without raising
        /// OnChanged.
        /// </summary>
        public void Set(PdfAppearanceTrigger trigger, PdfAppearanceState state, PdfForm value)
        {
            var ap = this.AP;
            if (ap != null)
            {
                if (ap.Indirect != null)
                    this.AP = ap = ap.Clone();
            }
            else
            {
                // Removing from a missing AP is a no-op, so no empty AP is created.
                if (value == null)
                    return;

                this.AP = ap = PdfDictionary.Create(1);
            }

            // An empty state addresses the bare-stream form; assigning it replaces whatever the
            // trigger held, including a sub-dictionary of named states.
            if (state.value == null)
            {
                if (value == null)
                {
                    if (ap.Remove(AppearanceDictionaryEntryInfos[(int)trigger].Key) && ap.Count == 0)
                        this.AP = null;
                }
                else
                {
                    ap[AppearanceDictionaryEntryInfos[(int)trigger]] = value.Dictionary.ParentStream;
                }
            }
            else
            {
                var entryInfo = AppearanceDictionaryEntryInfos[(int)trigger];

                PdfDictionary triggerDir;
                if (ap.ContainsKey(entryInfo.Key))
                {
                    var triggerObj = ap[entryInfo];

                    // The trigger holds a bare stream but a named state is requested. The stream
                    // is replaced by a fresh sub-dictionary, so the stateless form is discarded; a
                    // removal request has nothing to remove and returns.
                    if (triggerObj.ObjectType == PdfBasicObjectType.Stream)
                    {
                        if (value == null)
                            return;

                        ap[entryInfo] = triggerDir = PdfDictionary.Create(1);
                    }
                    else
                    {
                        triggerDir = (PdfDictionary)triggerObj;
                        // An indirect sub-dictionary is cloned and the clone is stored under the
                        // trigger key before it is modified.
                        if (triggerDir.Indirect != null)
                            ap[entryInfo.Key] = triggerDir = triggerDir.Clone();
                    }
                }
                else
                {
                    if (value == null)
                        return;

                    ap[entryInfo] = triggerDir = PdfDictionary.Create(1);
                }

                if (value == null)
                {
                    // Cleanup cascades: after removing the state, an empty sub-dictionary removes
                    // the trigger entry, and an empty AP is then dropped entirely.
                    if (triggerDir.Remove(state.value) && triggerDir.Count == 0 && ap.Remove(entryInfo.Key) && ap.Count == 0)
                        this.AP = null;
                }
                else
                {
                    // Forms are always referenced through their stream's indirect object, which is
                    // the shape Get casts to.
                    triggerDir[state.value] = value.Dictionary.ParentStream.IndirectParent;
                }
            }
        }

        /// <summary>
        /// Sets the normal appearance for the current AS.
        /// </summary>
        public void Set(PdfForm value)
        {
            this.Set(PdfAppearanceTrigger.Normal, this.State, value);
        }

        /// <summary>
        /// Starts a batch: later changes only mark the appearance dirty and are not registered with
        /// the document until EndInit.
        /// </summary>
        public void BeginInit()
        {
            this.isInitializing = true;
        }

        public void EndInit()
        {
            this.EndInit(true);
        }

        /// <summary>
        /// Has an effect only inside BeginInit. With update true, pending changes are regenerated
        /// through Update; with false, the dirty flag is cleared and the batched changes are never
        /// regenerated.
        /// </summary>
        internal void EndInit(bool update)
        {
            if (this.isInitializing)
            {
                this.isInitializing = false;

                if (update)
                    this.Update();
                else
                    this.isChanged = false;
            }
        }

        /// <summary>
        /// Forces regeneration even if nothing changed and even while initializing.
        /// </summary>
        public void Refresh()
        {
            this.Update(true);
        }

        /// <summary>
        /// Only the first change since the last regeneration does any work. The document tracks one
        /// pending appearance at a time: the previously pending one is updated first, then this one
        /// is registered. Inside a BeginInit batch only the flag is set.
        /// </summary>
        internal void OnChanged()
        {
            if (this.isChanged == false)
            {
                if (this.isInitializing == false)
                {
                    var document = this.Document;
                    document.ChangingAppearance?.Update();
                    document.SetChangingAppearance(this);
                }

                this.isChanged = true;
            }
        }

        /// <summary>
        /// Runs only when dirty or forced. The instance first deregisters from the document. If a
        /// batch is open and force is false, isChanged stays true, so the later EndInit still
        /// regenerates.
        /// </summary>
        internal void Update(bool force = false)
        {
            if (this.isChanged | force)
            {
                var document = this.Document;
                if (this == document.ChangingAppearance)
                    document.SetChangingAppearance(null);

                if (this.isInitializing == false | force)
                {
                    this.isChanged = false;

                    var annotationType = this.Annotation.AnnotationType;
                    // Popup and Projection annotations never keep a generated appearance; AP is
                    // cleared whatever their bounds.
                    if (annotationType == PdfAnnotationType.Popup || annotationType == PdfAnnotationType.Projection)
                    {
                        this.Clear();
                        return;
                    }

                    if (this.IsVisible)
                        this.UpdateCore();
                    else
                        this.Clear();
                }
            }
        }

        /// <summary>
        /// Builds the appearance streams. Update calls it only for a visible annotation that is
        /// neither a Popup nor a Projection, after the dirty flag has been cleared.
        /// </summary>
        private protected abstract void UpdateCore();

        /// <summary>
        /// Takes the annotation bounds, optionally zeroing the left and bottom fields for local
        /// form coordinates, then shrinks them by the padding read from the given entry: inflating
        /// by the negated padding moves each side inward by its padding value.
        /// </summary>
        private protected PdfRect GetContentBounds(PdfDictionaryEntryInfo rdEntryInfo, bool resetOrigin = true)
        {
            var bounds = (PdfRect)this.Annotation.Bounds;
            if (resetOrigin)
            {
                bounds.left = 0;
                bounds.bottom = 0;
            }
            bounds.Inflate(PdfPadding.FromArray(this.dictionary.GetValue<PdfArray>(rdEntryInfo)).Negate());
            return bounds;
        }

        /// <summary>
        /// Inverse of GetContentBounds. The padding is added around the content size while the left
        /// and top edges stay fixed. Example: padding 2 left and right, 3 bottom and top, with a
        /// 100 by 20 size, gives 104 by 26 and bounds from (Left, Top - 26) to (Left + 104, Top).
        /// SetBounds is skipped when the size already matches.
        /// </summary>
        private protected void SetContentBounds(PdfDictionaryEntryInfo rdEntryInfo, PdfSize size)
        {
            var rect = this.Annotation.Bounds;
            var rd = PdfPadding.FromArray(this.dictionary.GetValue<PdfArray>(rdEntryInfo));

            var width = rd.Left + size.Width + rd.Right;
            var height = rd.Bottom + size.Height + rd.Top;

            if (width != rect.Width || height != rect.Height)
                this.Annotation.SetBounds(rect.Left, rect.Top - height, rect.Left + width, rect.Top);
        }

        /// <summary>
        /// Draws nothing when the colour is null; otherwise it fills the whole form area from the
        /// origin.
        /// </summary>
        private protected static void DrawBackground(PdfContentGroup content, PdfSize size, PdfColor? color, double opacity, bool down = false)
        {
            if (color != null)
            {
                var element = content.Elements.AddPath(new List<PdfSubpath>(1)
                {
                    new PdfSubpath(new PdfPoint(0, 0), size.Width, size.Height)
                },
                PdfRenderingModes.Fill);

                if (down)
                {
                    // The pressed look converts the colour to RGB, falling back to white when it
                    // cannot, then treats the RGB complements as cyan, magenta and yellow with a
                    // 0.25 black component and converts back to RGB.
                    if (!color.GetValueOrDefault().TryGetRgb(out double r, out double g, out double b))
                        r = g = b = 1;

                    PdfDeviceCMYKColorSpace.ConvertToRgb(1 - r, 1 - g, 1 - b, 0.25, out r, out g, out b);
                    element.FillColor = PdfColor.FromRgb(r, g, b);
                }
                else
                {
                    element.FillColor = color.GetValueOrDefault();
                }

                element.FillOpacity = opacity;
            }
        }

        /// <summary>
        /// Draws nothing when the width is not positive. Inset and Beveled add two filled bevel
        /// bands, then the outer outline is stroked only when a colour is given.
        /// </summary>
        private protected static void DrawBorder(PdfContentGroup content, PdfSize size, PdfColor? color, double width, PdfBorderStyle style, PdfLineDashPattern dashPattern, double opacity, PdfColor backgroundColor, bool down = false)
        {
            if (width > 0)
            {
                if (style == PdfBorderStyle.Inset || style == PdfBorderStyle.Beveled)
                {
                    // The bevel occupies the band between width and twice width from each edge.
                    // The first polygon covers the left and top sides, and the second the bottom
                    // and right. With width 2 on a 100 by 40 form, the band lies between 2 and 4
                    // units in from every edge.
                    double doubleWidth = width * 2;
                    var elementType1 = content.Elements.AddPath(new List<PdfSubpath>(1)
                    {
                        new PdfSubpath(
                            new PdfPoint(width, width), true,
                            new PdfPoint(doubleWidth, doubleWidth),
                            new PdfPoint(doubleWidth, size.Height - doubleWidth),
                            new PdfPoint(size.Width - doubleWidth, size.Height - doubleWidth),
                            new PdfPoint(size.Width - width, size.Height - width),
                            new PdfPoint(width, size.Height - width))
                    },
                    PdfRenderingModes.Fill);

                    var elementType2 = content.Elements.AddPath(new List<PdfSubpath>(1)
                    {
                        new PdfSubpath(
                            new PdfPoint(width, width), true,
                            new PdfPoint(size.Width - width, width),
                            new PdfPoint(size.Width - width, size.Height - width),
                            new PdfPoint(size.Width - doubleWidth, size.Height - doubleWidth),
                            new PdfPoint(size.Width - doubleWidth, doubleWidth),
                            new PdfPoint(doubleWidth, doubleWidth))
                    },
                    PdfRenderingModes.Fill);

                    elementType1.FillOpacity = elementType2.FillOpacity = opacity;

                    // For Inset, the released state uses 0.5 gray on the left and top and 0.75
                    // gray on the bottom and right; the pressed state uses black and white.
                    if (style == PdfBorderStyle.Inset)
                    {
                        if (down)
                        {
                            elementType1.FillColor = PdfColors.Black;
                            elementType2.FillColor = PdfColors.White;
                        }
                        else
                        {
                            elementType1.FillColor = PdfColor.FromGray(0.5);
                            elementType2.FillColor = PdfColor.FromGray(0.75);
                        }
                    }
                    else
                    {
                        // For Beveled, the background is darkened the same way as DrawBackground's
                        // pressed colour. White goes to the left and top when released, and the
                        // two sides swap when pressed.
                        if (!backgroundColor.TryGetRgb(out double r, out double g, out double b))
                            r = g = b = 1;

                        PdfDeviceCMYKColorSpace.ConvertToRgb(1 - r, 1 - g, 1 - b, 0.25, out r, out g, out b);
                        backgroundColor = PdfColor.FromRgb(r, g, b);

                        if (down)
                        {
                            elementType2.FillColor = PdfColors.White;
                            elementType1.FillColor = backgroundColor;
                        }
                        else
                        {
                            elementType1.FillColor = PdfColors.White;
                            elementType2.FillColor = backgroundColor;
                        }
                    }
                }

                if (color != null)
                {
                    // The stroke is centred on a rectangle inset by half the width, so the line
                    // fills exactly the outer band from 0 to width. Underlined draws only a bottom
                    // line across the full width at half the width's height.
                    var halfWidth = width / 2;
                    var element = content.Elements.AddPath(new List<PdfSubpath>(1)
                    {
                        style != PdfBorderStyle.Underlined
                        ? new PdfSubpath(new PdfPoint(halfWidth, halfWidth), size.Width - width, size.Height - width)
                        : new PdfSubpath(new PdfPoint(0, halfWidth), new PdfPoint(size.Width, halfWidth))
                    },
                    PdfRenderingModes.Stroke);

                    element.StrokeColor = color.GetValueOrDefault();
                    element.StrokeWidth = width;
                    // The dash pattern applies only to the Dashed style; every other style strokes
                    // solid.
                    if (style == PdfBorderStyle.Dashed)
                        element.StrokeDashPattern = dashPattern;
                    element.StrokeOpacity = opacity;
                }
            }
        }

        /// <summary>
        /// Clips later content to the area inside the padding. When the padding consumes the whole
        /// size, no clip is added: a width of 10 with 6 of padding on each side gives -2.
        /// </summary>
        private protected static void DrawClipRectangle(PdfContentGroup content, PdfSize size, Thickness padding)
        {
            double width = size.Width - padding.Left - padding.Right;
            double height = size.Height - padding.Bottom - padding.Top;
            if (width > 0 && height > 0)
            {
                content.Elements.AddPath(new List<PdfSubpath>(1)
                {
                    new PdfSubpath(new PdfPoint(padding.Left, padding.Bottom), width, height)
                },
                PdfRenderingModes.Clip);
            }
        }

        private protected static void DrawTextAndIcon(PdfContentGroup content, PdfSize size, PdfFormattedText text,
            PdfExternalObject icon, PdfTextPlacement textPlacement, double textRelativeExtent,
            Thickness borderPadding, bool fitToBounds,
            Thickness textPadding, PdfScaleCondition textScaleCondition, bool textScaleProportional,
            PdfPoint textAlignment, PdfPoint textOverflownAlignment, PdfPoint textOffset,
            Thickness iconPadding, PdfScaleCondition iconScaleCondition, bool iconScaleProportional,
            PdfPoint iconAlignment, PdfPoint iconOverflownAlignment, PdfPoint iconOffset)
        {
            // Unless fitToBounds is set, the border padding is doubled, for example 1 becoming 2
            // on each side. With fitToBounds the border is ignored and content uses the whole
            // form.
            if (!fitToBounds)
                borderPadding *= 2;
            else
                borderPadding = default;

            // The available area is clamped at zero, so oversized padding yields an empty area
            // instead of negative sizes.
            var availableSize = new PdfSize(Math.Max(size.Width - (borderPadding.Left + borderPadding.Right), 0),
                Math.Max(size.Height - (borderPadding.Bottom + borderPadding.Top), 0));

            switch (textPlacement)
            {
                // IconOnly formats the icon with no null check; CoerceTextPlacement switches to
                // TextOnly when the icon is null.
                case PdfTextPlacement.IconOnly:
                    {
                        var icn = new PdfFormattedContentObject(icon, iconPadding, iconScaleCondition,
                            iconScaleProportional, iconAlignment, iconOverflownAlignment);
                        icn.Format(availableSize);
                        icn.Draw(content, new PdfPoint(borderPadding.Left + iconOffset.X, borderPadding.Bottom + iconOffset.Y));
                    }
                    break;

                // Coordinates grow upward, so the text strip is drawn at the bottom and the icon
                // starts heightTxt above it.
                case PdfTextPlacement.TextBelowIcon:
                {
                        var txt = new PdfFormattedContentObject(text, textPadding, textScaleCondition,
                            textScaleProportional, textAlignment, textOverflownAlignment);
                        var icn = new PdfFormattedContentObject(icon, iconPadding, iconScaleCondition,
                            iconScaleProportional, iconAlignment, iconOverflownAlignment);

                        double heightTxt = GetTextHeight(availableSize, textRelativeExtent, txt, icn);
                        double heightIcn = Math.Max(availableSize.Height - heightTxt, 0);

                        txt.Format(new PdfSize(availableSize.Width, heightTxt));
                        txt.Draw(content, new PdfPoint(borderPadding.Left + textOffset.X, borderPadding.Bottom + textOffset.Y));
                        icn.Format(new PdfSize(availableSize.Width, heightIcn));
                        icn.Draw(content, new PdfPoint(borderPadding.Left + iconOffset.X, borderPadding.Bottom + heightTxt + iconOffset.Y));
                    }
                    break;

                // Mirror of the previous case: the icon takes the lower part and the text is drawn
                // from heightIcn upward.
                case PdfTextPlacement.TextAboveIcon:
                    {
                        var txt = new PdfFormattedContentObject(text, textPadding, textScaleCondition,
                            textScaleProportional, textAlignment, textOverflownAlignment);
                        var icn = new PdfFormattedContentObject(icon, iconPadding, iconScaleCondition,
                            iconScaleProportional, iconAlignment, iconOverflownAlignment);

                        double heightTxt = GetTextHeight(availableSize, textRelativeExtent, txt, icn);
                        double heightIcn = Math.Max(availableSize.Height - heightTxt, 0);

                        icn.Format(new PdfSize(availableSize.Width, heightIcn));
                        icn.Draw(content, new PdfPoint(borderPadding.Left + iconOffset.X, borderPadding.Bottom + iconOffset.Y));
                        txt.Format(new PdfSize(availableSize.Width, heightTxt));
                        txt.Draw(content, new PdfPoint(borderPadding.Left + textOffset.X, borderPadding.Bottom + heightIcn + textOffset.Y));
                    }
                    break;

                // The icon takes the left part of the width and the text starts at widthIcn.
                case PdfTextPlacement.TextRightOfIcon:
                    {
                        var txt = new PdfFormattedContentObject(text, textPadding, textScaleCondition,
                            textScaleProportional, textAlignment, textOverflownAlignment);
                        var icn = new PdfFormattedContentObject(icon, iconPadding, iconScaleCondition,
                            iconScaleProportional, iconAlignment, iconOverflownAlignment);

                        double widthTxt = GetTextWidth(availableSize, textRelativeExtent, txt, icn);
                        double widthIcn = Math.Max(availableSize.Width - widthTxt, 0);

                        icn.Format(new PdfSize(widthIcn, availableSize.Height));
                        icn.Draw(content, new PdfPoint(borderPadding.Left + iconOffset.X, borderPadding.Bottom + iconOffset.Y));
                        txt.Format(new PdfSize(widthTxt, availableSize.Height));
                        txt.Draw(content, new PdfPoint(borderPadding.Left + widthIcn + textOffset.X, borderPadding.Bottom + textOffset.Y));
                    }
                    break;

                // The text takes the left part of the width and the icon starts at widthTxt.
                case PdfTextPlacement.TextLeftOfIcon:
                    {
                        var txt = new PdfFormattedContentObject(text, textPadding, textScaleCondition,
                            textScaleProportional, textAlignment, textOverflownAlignment);
                        var icn = new PdfFormattedContentObject(icon, iconPadding, iconScaleCondition,
                            iconScaleProportional, iconAlignment, iconOverflownAlignment);

                        double widthTxt = GetTextWidth(availableSize, textRelativeExtent, txt, icn);
                        double widthIcn = Math.Max(availableSize.Width - widthTxt, 0);

                        txt.Format(new PdfSize(widthTxt, availableSize.Height));
                        txt.Draw(content, new PdfPoint(borderPadding.Left + textOffset.X, borderPadding.Bottom + textOffset.Y));
                        icn.Format(new PdfSize(widthIcn, availableSize.Height));
                        icn.Draw(content, new PdfPoint(borderPadding.Left + widthTxt + iconOffset.X, borderPadding.Bottom + iconOffset.Y));
                    }
                    break;

                // Both objects share the full area; the icon is drawn first so that the text is
                // painted over it.
                case PdfTextPlacement.TextOverIcon:
                    {
                        var icn = new PdfFormattedContentObject(icon, iconPadding, iconScaleCondition,
                            iconScaleProportional, iconAlignment, iconAlignment);
                        icn.Format(availableSize);
                        icn.Draw(content, new PdfPoint(borderPadding.Left + iconOffset.X, borderPadding.Bottom + iconOffset.Y));

                        var txt = new PdfFormattedContentObject(text, textPadding, textScaleCondition,
                            textScaleProportional, textAlignment, textOverflownAlignment);
                        txt.Format(availableSize);
                        txt.Draw(content, new PdfPoint(borderPadding.Left + textOffset.X, borderPadding.Bottom + textOffset.Y));
                    }
                    break;

                // TextOnly, and any placement not listed, draws just the text, and only when there
                // is text.
                default:
                    if (text != null)
                    {
                        var txt = new PdfFormattedContentObject(text, textPadding, textScaleCondition,
                            textScaleProportional, textAlignment, textOverflownAlignment);
                        txt.Format(availableSize);
                        txt.Draw(content, new PdfPoint(borderPadding.Left + textOffset.X, borderPadding.Bottom + textOffset.Y));
                    }
                    break;
            }
        }

        /// <summary>
        /// Decides how much height the text gets next to the icon. A textRelativeExtent strictly
        /// between 0 and 1 is a fixed fraction: 0.25 of 80 gives 20. Otherwise the text is
        /// formatted at full size, and its own padded height is used when formatting reports no
        /// scaling.
        /// </summary>
        private static double GetTextHeight(PdfSize availableSize, double textRelativeExtent,
            PdfFormattedContentObject formattedTextObj, PdfFormattedContentObject formattedIconObj)
        {
            if (textRelativeExtent > 0 && textRelativeExtent < 1)
                return textRelativeExtent * availableSize.Height;

            formattedTextObj.Format(availableSize);
            if (formattedTextObj.IsScaled)
            {
                // When both objects report scaling, a value strictly between -1 and 0 is used as a
                // fraction by its magnitude. Otherwise the height is split by padded heights: text
                // 30 and icon 90 give 0.25, which is 20 of 80.
                formattedIconObj.Format(availableSize);
                if (formattedIconObj.IsScaled)
                {
                    if (textRelativeExtent < 0 && textRelativeExtent > -1)
                        textRelativeExtent = -textRelativeExtent;
                    else
                    {
                        double height = formattedTextObj.PaddedHeight;
                        textRelativeExtent = height / (height + formattedIconObj.PaddedHeight);
                    }

                    return textRelativeExtent * availableSize.Height;
                }
                else
                {
                    // When only the text reports scaling, the icon keeps its padded height and the
                    // text gets the rest, never less than 0.
                    return Math.Max(availableSize.Height - formattedIconObj.PaddedHeight, 0);
                }
            }
            else
            {
                return formattedTextObj.PaddedHeight;
            }
        }

        /// <summary>
        /// Same rules as GetTextHeight, applied to widths for the side-by-side placements.
        /// </summary>
        private static double GetTextWidth(PdfSize availableSize, double textRelativeExtent,
            PdfFormattedContentObject formattedTextObj, PdfFormattedContentObject formattedIconObj)
        {
            if (textRelativeExtent > 0 && textRelativeExtent < 1)
                return textRelativeExtent * availableSize.Width;

            formattedTextObj.Format(availableSize);
            if (formattedTextObj.IsScaled)
            {
                formattedIconObj.Format(availableSize);
                if (formattedIconObj.IsScaled)
                {
                    if (textRelativeExtent < 0 && textRelativeExtent > -1)
                        textRelativeExtent = -textRelativeExtent;
                    else
                    {
                        double width = formattedTextObj.PaddedWidth;
                        textRelativeExtent = width / (width + formattedIconObj.PaddedWidth);
                    }

                    return textRelativeExtent * availableSize.Width;
                }
                else
                {
                    return Math.Max(availableSize.Width - formattedIconObj.PaddedWidth, 0);
                }
            }
            else
            {
                return formattedTextObj.PaddedWidth;
            }
        }

        /// <summary>
        /// Both checks run in order, so with neither text nor icon the result is TextOnly, and
        /// DrawTextAndIcon's default branch then draws nothing.
        /// </summary>
        private protected static PdfTextPlacement CoerceTextPlacement(
            PdfTextPlacement textPlacement, PdfFormattedText text, PdfExternalObject icon)
        {
            if (text == null)
                textPlacement = PdfTextPlacement.IconOnly;

            if (icon == null)
                textPlacement = PdfTextPlacement.TextOnly;

            return textPlacement;
        }

        /// <summary>
        /// Removes every generated appearance at once; Update uses it for hidden annotations and
        /// for Popup and Projection types.
        /// </summary>
        private protected void Clear() => this.AP = null;

        /// <summary>
        /// Renames a state in every trigger entry. A bare stream is wrapped into a sub-dictionary
        /// under the new name only when moving from the empty state to a named one. In a
        /// sub-dictionary, the form is moved from the old key to the new one if present.
        /// </summary>
        private protected void Move(PdfAppearanceState oldState, PdfAppearanceState newState)
        {
            var ap = this.AP;
            if (ap == null)
                return;

            foreach (var entryInfo in AppearanceDictionaryEntryInfos)
            {
                var triggerObj = ap[entryInfo];
                if (triggerObj != null)
                {
                    if (triggerObj.ObjectType == PdfBasicObjectType.Stream)
                    {
                        if (oldState.IsEmpty && !newState.IsEmpty)
                        {
                            var triggerDir = PdfDictionary.Create(1);
                            triggerDir.Add(newState.value, ((PdfStream)triggerObj).IndirectParent);

                            ap[entryInfo] = triggerDir;
                        }
                    }
                    else
                    {
                        var triggerDir = (PdfDictionary)triggerObj;
                        if (triggerDir.TryGetValue(oldState.value, out PdfBasicObject obj))
                        {
                            triggerDir.Remove(oldState.value);
                            triggerDir[newState.value] = obj;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies appearance entries from another annotation. Within the same document the objects
        /// are assigned directly; for another document each one goes through GetOrClone into this
        /// document. State, DA and Q are copied as plain values in both cases.
        /// </summary>
        internal void CloneMembers(PdfAppearance source)
        {
            var document = this.Document;
            if (document == source.Document)
            {
                this.AP = source.AP;
                this.Border = source.Border;
                this.C = source.C;
                this.IC = source.IC;
                this.BorderEffect = source.BorderEffect;
                this.BorderStyleDictionary = source.BorderStyleDictionary;
                this.Characteristics = source.Characteristics;
            }
            else
            {
                this.C = (PdfArray)source.C.GetOrClone(document);
                this.IC = (PdfArray)source.IC.GetOrClone(document);
                this.AP = (PdfDictionary)source.AP.GetOrClone(document);
                this.Border = source.Border.GetOrClone<PdfBorder>(document);
                this.BorderEffect = source.BorderEffect.GetOrClone<PdfBorderEffect>(document);
                this.BorderStyleDictionary = source.BorderStyleDictionary.GetOrClone<PdfBorderStyleDictionary>(document);
                this.Characteristics = source.Characteristics.GetOrClone<PdfAppearanceCharacteristics>(document);
            }
            this.State = source.State;
            this.DA = source.DA;
            this.Q = source.Q;
        }

        /// <summary>
        /// Computes an appropriate transform for shrinking a given bounding box to fit into a given annotation bounds rectangle.
        /// </summary>
        /// <param name="annotationBounds">The annotation bounds rectangle, expressed in the default user space.</param>
        /// <param name="boundingBox">The annotation bounding box, expressed in the form XObject's coordinate system.</param>
        /// <param name="transform">Form matrix or annotation's transformation matrix.</param>
        /// <returns>An appropriate transform.</returns>
        internal static PdfMatrix ComputeTransform(PdfRectangle annotationBounds, PdfRectangle boundingBox, ref PdfMatrix transform)
        {
            // The form's bounding box is first mapped through the given matrix.
            var rect = (PdfRect)boundingBox;
            transform.Transform(ref rect);

            // The transformed rectangle is then mapped onto the annotation rectangle, which yields
            // the matrix that places the form within the annotation bounds.
            return PdfMatrix.CreateRectangleTransformation(rect, (PdfRect)annotationBounds);
        }
    }
}
