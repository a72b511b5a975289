/*
 * Turns a czy record, whose fields aibr through aica hold small classification codes, into a
 * Panose: a vector of twenty signed slots, one for each enum in componentTypes, where each enum
 * member's value is also its position on a scale. FromFamilyKind picks a builder for each family
 * from aibr. Every builder starts from an all-NoFit vector and fills only the slots its family
 * defines, so any slot it skips stays at MinValue. Merge overlays one vector onto another using
 * the NoFit, Any and zero rules, and Distance adds up weighted squared gaps per slot, scaled by
 * componentScales, which static initialization derives from each enum's declared range. Equality
 * and hashing read only the raw slots.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
#pragma warning disable 1591

internal partial struct Panose : IEquatable<Panose>
{
    #region Constructors

    /// <summary>
    /// A new instance with all components set to <paramref name="value"/>.
    /// </summary>
    public Panose(sbyte value) : this(new sbyte[Panose.componentTypes.Length]) => this.components.AsSpan().Fill(value);

    /// <summary>
    /// Stores the given array without copying it, which is what lets the public constructor chain
    /// here and then fill its newly allocated array. The struct holds only an array reference, so
    /// copies of a Panose share their slots, and in-place changes such as those made by Merge show
    /// through every copy.
    /// </summary>
    private Panose(sbyte[] data) => this.components = data;

    #endregion

    #region Convenience

    /// <summary>
    /// Fixes the slot layout: slot i is interpreted through the enum at index i, and the accessors
    /// below hard-code the same indexes, FamilyKind at 0 through SizeKind at 19. Its length sets
    /// the size of every vector the public constructor allocates, so reordering or adding entries
    /// means updating the accessors and ToString to match.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static readonly Type[] componentTypes = { typeof(FamilyKind), typeof(SansSerifStyle), typeof(CoveSerifStyle), typeof(FontWeight2), typeof(WidthKind), typeof(SpacingKind), typeof(ProportionKind), typeof(ContrastKind), typeof(StrokeVariation), typeof(ArmStyle), typeof(Straightness), typeof(LetterformShape), typeof(StrokeCount), typeof(SlantKind), typeof(CenteringKind), typeof(FinishKind), typeof(XHeightKind), typeof(TerminalStyle), typeof(MidlineVariation), typeof(SizeKind) };
    /// <summary>
    /// Holds, for each slot, one over the size of its enum's concrete range, indexed like
    /// componentTypes. Static field initializers run in textual order, so this field must stay
    /// after componentTypes; otherwise it would be built from a null array and come out empty. If
    /// any enum fails the checks in GetComponentScales, the exception surfaces as a
    /// TypeInitializationException on first use of Panose.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static readonly double[] componentScales = Panose.GetComponentScales(Panose.componentTypes);

    /// <summary>
    /// Dispatches on the family code in aibr. Codes 0 and 1 give a vector whose family slot is Any
    /// or NoFit and whose other slots are all NoFit, codes 2 to 5 select the Text, HandWritten,
    /// Decorative and Symbol builders, and any other code is treated like 1. Each call allocates
    /// its own array, so results never share storage with each other.
    /// </summary>
    public static Panose FromFamilyKind(czy panose)
    {
        return panose.aibr switch {
            0 /* Any */ => Panose.CreateAny(panose),
            1 /* NoFit */ => Panose.CreateNoFit(panose),
            2 /* Text */ => Panose.FromText(panose),
            3 /* HandWritten */ => Panose.FromHandWritten(panose),
            4 /* Decorative */ => Panose.FromDecorative(panose),
            5 /* Symbol */ => Panose.FromSymbol(panose),
            _ => Panose.CreateNoFit(panose),
        };
    }

    /// <summary>
    /// Ignores its argument and sets only slot 0 to FamilyKind.Any. Every other slot stays NoFit,
    /// so each of them costs the full penalty of 1 in Distance whatever the other vector holds.
    /// </summary>
    private static Panose CreateAny(czy panose)
    {
        var result = new Panose(MinValue);

        result.SetFamilyKind(FamilyKind.Any);

        return result;
    }

    /// <summary>
    /// Like CreateAny, but the family slot is NoFit as well, so the whole vector is MinValue.
    /// Calling Merge on such a value copies every slot from its argument.
    /// </summary>
    private static Panose CreateNoFit(czy panose)
    {
        var result = new Panose(MinValue);

        result.SetFamilyKind(FamilyKind.NoFit);

        return result;
    }

    /// <summary>
    /// Builds the fullest mapping. After the family slot, the nine code fields aibs, aibt, aibu,
    /// aibv, aibw, aibx, aiby, aibz and aica are translated in turn, and every switch has a
    /// fallback arm, so all twenty slots get assigned. Several codes fan out into two or three
    /// slots, and in every field codes 0 and 1 mean Any and NoFit while unknown codes fall back to
    /// NoFit.
    /// </summary>
    private static Panose FromText(czy panose)
    {
        var result = new Panose(MinValue);

        result.SetFamilyKind(FamilyKind.Text);

        // aibs feeds two mutually exclusive slots. Codes 2 to 10 name a CoveSerifStyle and leave
        // SansSerifStyle at NoFit, and codes 11 to 15 do the reverse, so apart from codes 0 and 1
        // at least one of the two slots is NoFit.
        switch (panose.aibs)
        {
            case 0 /* Any */:
                result.SetSansSerifStyle(SansSerifStyle.Any);
                result.SetCoveSerifStyle(CoveSerifStyle.Any);
                break;
            case 1 /* NoFit */:
                result.SetSansSerifStyle(SansSerifStyle.NoFit);
                result.SetCoveSerifStyle(CoveSerifStyle.NoFit);
                break;
            default:
                // For example, aibs 6 yields CoveSerifStyle.Square (5) with SansSerifStyle NoFit.
                if (panose.aibs < 11) // Fixed values.
                {
                    result.SetSansSerifStyle(SansSerifStyle.NoFit);

                    var bracketedMappings = panose.aibs switch {
                        2 => CoveSerifStyle.Cove,
                        3 => CoveSerifStyle.ObtuseCove,
                        4 => CoveSerifStyle.SquareCove,
                        5 => CoveSerifStyle.ObtuseSquareCove,
                        6 => CoveSerifStyle.Square,
                        7 => CoveSerifStyle.Thin,
                        8 => CoveSerifStyle.Oval,
                        9 => CoveSerifStyle.Exaggerated,
                        10 => CoveSerifStyle.Triangle,
                        _ => throw new NotSupportedException()
                    };

                    result.SetCoveSerifStyle(bracketedMappings);
                }
                else if (panose.aibs <= 15) // Range values.
                {
                    // For example, aibs 14 yields SansSerifStyle.Flared (-4) with CoveSerifStyle
                    // NoFit.
                    var rangeMappings = panose.aibs switch {
                        11 => SansSerifStyle.Normal,
                        12 => SansSerifStyle.Obtuse,
                        13 => SansSerifStyle.Perpendicular,
                        14 => SansSerifStyle.Flared,
                        15 => SansSerifStyle.Rounded,
                        _ => throw new NotSupportedException()
                    };

                    result.SetSansSerifStyle(rangeMappings);
                    result.SetCoveSerifStyle(CoveSerifStyle.NoFit);
                }
                else // Invalid values.
                {
                    // Codes above 15 leave both serif slots NoFit instead of throwing.
                    result.SetSansSerifStyle(SansSerifStyle.NoFit);
                    result.SetCoveSerifStyle(CoveSerifStyle.NoFit);
                }
                break;
        }

        // Weight codes 2 to 11 step through FontWeight2 from VeryLight (-9) to ExtraBlack (13).
        // The same table is repeated in the HandWritten and Decorative builders, so a change must
        // be made in all three places.
        var weight = panose.aibt switch {
            0 => FontWeight2.Any,
            1 => FontWeight2.NoFit,
            2 => FontWeight2.VeryLight,
            3 => FontWeight2.Light,
            4 => FontWeight2.Thin,
            5 => FontWeight2.Book,
            6 => FontWeight2.Medium,
            7 => FontWeight2.Demi,
            8 => FontWeight2.Bold,
            9 => FontWeight2.Heavy,
            10 => FontWeight2.Black,
            11 => FontWeight2.ExtraBlack,
            _ => FontWeight2.NoFit
        };

        result.SetFontWeight(weight);

        // One code sets width, spacing and proportion together. For example, code 5 gives Width
        // Extended, Spacing Any and Proportion Proportional. Codes 5 to 8 fix only the width and
        // leave spacing Any, and code 9 fixes only the proportion as Monospaced, with width and
        // spacing NoFit.
        switch (panose.aibu)
        {
            case 0 /* Any */:
                result.SetWidthKind(WidthKind.Any);
                result.SetSpacingKind(SpacingKind.Any);
                result.SetProportionKind(ProportionKind.Any);
                break;
            case 1 /* NoFit */:
                result.SetWidthKind(WidthKind.NoFit);
                result.SetSpacingKind(SpacingKind.NoFit);
                result.SetProportionKind(ProportionKind.NoFit);
                break;
            case 2 /* OldStyleSerif */:
                result.SetWidthKind(WidthKind.Normal);
                result.SetSpacingKind(SpacingKind.OldStyle);
                result.SetProportionKind(ProportionKind.Proportional);
                break;
            case 3 /* ModernSerif */:
                result.SetWidthKind(WidthKind.Normal);
                result.SetSpacingKind(SpacingKind.Modern);
                result.SetProportionKind(ProportionKind.Proportional);
                break;
            case 4 /* EvenWidthSerif */:
                result.SetWidthKind(WidthKind.Normal);
                result.SetSpacingKind(SpacingKind.EvenWidth);
                result.SetProportionKind(ProportionKind.Proportional);
                break;
            case 5 /* ExtendedSerif */:
                result.SetWidthKind(WidthKind.Extended);
                result.SetSpacingKind(SpacingKind.Any);
                result.SetProportionKind(ProportionKind.Proportional);
                break;
            case 6 /* CondensedSerif */:
                result.SetWidthKind(WidthKind.Condensed);
                result.SetSpacingKind(SpacingKind.Any);
                result.SetProportionKind(ProportionKind.Proportional);
                break;
            case 7 /* VeryExtendedSerif */:
                result.SetWidthKind(WidthKind.VeryExtended);
                result.SetSpacingKind(SpacingKind.Any);
                result.SetProportionKind(ProportionKind.Proportional);
                break;
            case 8 /* VeryCondensedSerif */:
                result.SetWidthKind(WidthKind.VeryCondensed);
                result.SetSpacingKind(SpacingKind.Any);
                result.SetProportionKind(ProportionKind.Proportional);
                break;
            case 9 /* MonospacedSerif */:
                result.SetWidthKind(WidthKind.NoFit);
                result.SetSpacingKind(SpacingKind.NoFit);
                result.SetProportionKind(ProportionKind.Monospaced);
                break;
            default:
                result.SetWidthKind(WidthKind.NoFit);
                result.SetSpacingKind(SpacingKind.NoFit);
                result.SetProportionKind(ProportionKind.NoFit);
                break;
        }

        // Contrast codes 2 to 9 map to ContrastKind members from None (0) to VeryHigh (28). Codes
        // above 9 are NoFit here, whereas the Decorative builder also accepts 10 to 12.
        var contrast = panose.aibv switch {
            0 => ContrastKind.Any,
            1 => ContrastKind.NoFit,
            2 => ContrastKind.None,
            3 => ContrastKind.VeryLow,
            4 => ContrastKind.Low,
            5 => ContrastKind.MediumLow,
            6 => ContrastKind.Medium,
            7 => ContrastKind.MediumHigh,
            8 => ContrastKind.High,
            9 => ContrastKind.VeryHigh,
            _ => ContrastKind.NoFit
        };

        result.SetContrastKind(contrast);

        // Stroke variation and arm style come from one code. Code 2 fixes the stroke as
        // NoVariation but leaves ArmStyle NoFit, so such a font always costs the full penalty on
        // the arm slot in Distance.
        switch (panose.aibw)
        {
            case 0 /* Any */:
                result.SetStrokeVariation(StrokeVariation.Any);
                result.SetArmStyle(ArmStyle.Any);
                break;
            case 1 /* NoFit */:
                result.SetStrokeVariation(StrokeVariation.NoFit);
                result.SetArmStyle(ArmStyle.NoFit);
                break;
            case 2 /* None */:
                result.SetStrokeVariation(StrokeVariation.NoVariation);
                result.SetArmStyle(ArmStyle.NoFit);
                break;
            case 3 /* GradualDiagonal */:
                result.SetStrokeVariation(StrokeVariation.Gradual);
                result.SetArmStyle(ArmStyle.Diagnonal);
                break;
            case 4 /* GradualTransitional */:
                result.SetStrokeVariation(StrokeVariation.Gradual);
                result.SetArmStyle(ArmStyle.Transitional);
                break;
            case 5 /* GradualVertical */:
                result.SetStrokeVariation(StrokeVariation.Gradual);
                result.SetArmStyle(ArmStyle.Vertical);
                break;
            case 6 /* GradualHorizontal */:
                result.SetStrokeVariation(StrokeVariation.Gradual);
                result.SetArmStyle(ArmStyle.Horizontal);
                break;
            case 7 /* RapidVertical */:
                result.SetStrokeVariation(StrokeVariation.Rapid);
                result.SetArmStyle(ArmStyle.Vertical);
                break;
            case 8 /* RapidHorizontal */:
                result.SetStrokeVariation(StrokeVariation.Rapid);
                result.SetArmStyle(ArmStyle.Horizontal);
                break;
            case 9 /* InstantVertical */:
                result.SetStrokeVariation(StrokeVariation.Instant);
                result.SetArmStyle(ArmStyle.Vertical);
                break;
            case 10 /* InstantHorizontal */:
                result.SetStrokeVariation(StrokeVariation.Instant);
                result.SetArmStyle(ArmStyle.Horizontal);
                break;
            default:
                result.SetStrokeVariation(StrokeVariation.NoFit);
                result.SetArmStyle(ArmStyle.NoFit);
                break;
        }

        // Codes 2 to 6 form the Straight group and 7 to 11 the NonStraight group, each running
        // Horizontal, Wedge and Vertical shapes, then single and double StrokeCount. For the
        // stroke-count codes the letterform shape is left Any, so that slot costs half a step
        // against a concrete value.
        switch (panose.aibx)
        {
            case 0 /* Any */:
                result.SetStraightness(Straightness.Any);
                result.SetLetterformShape(LetterformShape.Any);
                result.SetStrokeCount(StrokeCount.Any);
                break;
            case 1 /* NoFit */:
                result.SetStraightness(Straightness.NoFit);
                result.SetLetterformShape(LetterformShape.NoFit);
                result.SetStrokeCount(StrokeCount.NoFit);
                break;
            case 2 /* StraightArmsHorizontal */:
                result.SetStraightness(Straightness.Straight);
                result.SetLetterformShape(LetterformShape.Horizontal);
                result.SetStrokeCount(StrokeCount.None);
                break;
            case 3 /* StraightArmsWedge */:
                result.SetStraightness(Straightness.Straight);
                result.SetLetterformShape(LetterformShape.Wedge);
                result.SetStrokeCount(StrokeCount.None);
                break;
            case 4 /* StraightArmsVertical */:
                result.SetStraightness(Straightness.Straight);
                result.SetLetterformShape(LetterformShape.Vertical);
                result.SetStrokeCount(StrokeCount.None);
                break;
            case 5 /* StraightArmsSingleSerif */:
                result.SetStraightness(Straightness.Straight);
                result.SetLetterformShape(LetterformShape.Any);
                result.SetStrokeCount(StrokeCount.Single);
                break;
            case 6 /* StraightArmsDoubleSerif */:
                result.SetStraightness(Straightness.Straight);
                result.SetLetterformShape(LetterformShape.Any);
                result.SetStrokeCount(StrokeCount.Double);
                break;
            case 7 /* BentArmsHorizontal */:
                result.SetStraightness(Straightness.NonStraight);
                result.SetLetterformShape(LetterformShape.Horizontal);
                result.SetStrokeCount(StrokeCount.None);
                break;
            case 8 /* BentArmsWedge */:
                result.SetStraightness(Straightness.NonStraight);
                result.SetLetterformShape(LetterformShape.Wedge);
                result.SetStrokeCount(StrokeCount.None);
                break;
            case 9 /* BentArmsVertical */:
                result.SetStraightness(Straightness.NonStraight);
                result.SetLetterformShape(LetterformShape.Vertical);
                result.SetStrokeCount(StrokeCount.None);
                break;
            case 10 /* BentArmsSingleSerif */:
                result.SetStraightness(Straightness.NonStraight);
                result.SetLetterformShape(LetterformShape.Any);
                result.SetStrokeCount(StrokeCount.Single);
                break;
            case 11 /* BentArmsDoubleSerif */:
                result.SetStraightness(Straightness.NonStraight);
                result.SetLetterformShape(LetterformShape.Any);
                result.SetStrokeCount(StrokeCount.Double);
                break;
            default:
                result.SetStraightness(Straightness.NoFit);
                result.SetLetterformShape(LetterformShape.NoFit);
                result.SetStrokeCount(StrokeCount.NoFit);
                break;
        }

        // Codes 2 to 8 give Normal slant and codes 9 to 15 give Oblique, with the same finish
        // sequence in each half. Centering is OffCenter only for codes 7 and 14.
        switch (panose.aiby)
        {
            case 0 /* Any */:
                result.SetSlantKind(SlantKind.Any);
                result.SetCenteringKind(CenteringKind.Any);
                result.SetFinishKind(FinishKind.Any);
                break;
            case 1 /* NoFit */:
                result.SetSlantKind(SlantKind.NoFit);
                result.SetCenteringKind(CenteringKind.NoFit);
                result.SetFinishKind(FinishKind.NoFit);
                break;
            case 2 /* NormalContact */:
                result.SetSlantKind(SlantKind.Normal);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Contact);
                break;
            case 3 /* NormalWeighted */:
                result.SetSlantKind(SlantKind.Normal);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Weighted);
                break;
            case 4 /* NormalBoxed */:
                result.SetSlantKind(SlantKind.Normal);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Boxed);
                break;
            case 5 /* NormalFlattened */:
                result.SetSlantKind(SlantKind.Normal);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Flattened);
                break;
            case 6 /* NormalRounded */:
                result.SetSlantKind(SlantKind.Normal);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Rounded);
                break;
            // The off-center codes fix the centering but leave the finish Any, so a later Merge
            // can still fill that slot from another vector.
            case 7 /* NormalOffCenterContact */:
                result.SetSlantKind(SlantKind.Normal);
                result.SetCenteringKind(CenteringKind.OffCenter);
                result.SetFinishKind(FinishKind.Any);
                break;
            case 8 /* NormalSquare */:
                result.SetSlantKind(SlantKind.Normal);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Square);
                break;
            case 9 /* ObliqueContact */:
                result.SetSlantKind(SlantKind.Oblique);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Contact);
                break;
            case 10 /* ObliqueWeighted */:
                result.SetSlantKind(SlantKind.Oblique);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Weighted);
                break;
            case 11 /* ObliqueBoxed */:
                result.SetSlantKind(SlantKind.Oblique);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Boxed);
                break;
            case 12 /* ObliqueFlattened */:
                result.SetSlantKind(SlantKind.Oblique);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Flattened);
                break;
            case 13 /* ObliqueRounded */:
                result.SetSlantKind(SlantKind.Oblique);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Rounded);
                break;
            case 14 /* ObliqueOffCenterContact */:
                result.SetSlantKind(SlantKind.Oblique);
                result.SetCenteringKind(CenteringKind.OffCenter);
                result.SetFinishKind(FinishKind.Any);
                break;
            case 15 /* ObliqueSquare */:
                result.SetSlantKind(SlantKind.Oblique);
                result.SetCenteringKind(CenteringKind.Centered);
                result.SetFinishKind(FinishKind.Square);
                break;
            default:
                result.SetSlantKind(SlantKind.NoFit);
                result.SetCenteringKind(CenteringKind.NoFit);
                result.SetFinishKind(FinishKind.NoFit);
                break;
        }

        // Codes 2 to 13 form four x-height groups of three (Standard, High, Constant, Low), and
        // each group cycles Trimmed, Pointed and Serifed for the terminal slot.
        switch (panose.aibz)
        {
            case 0 /* Any */:
                result.SetXHeightKind(XHeightKind.Any);
                result.SetTerminalStyle(TerminalStyle.Any);
                break;
            case 1 /* NoFit */:
                result.SetXHeightKind(XHeightKind.NoFit);
                result.SetTerminalStyle(TerminalStyle.NoFit);
                break;
            case 2 /* StandardTrimmed */:
                result.SetXHeightKind(XHeightKind.Standard);
                result.SetTerminalStyle(TerminalStyle.Trimmed);
                break;
            case 3 /* StandardPointed */:
                result.SetXHeightKind(XHeightKind.Standard);
                result.SetTerminalStyle(TerminalStyle.Pointed);
                break;
            case 4 /* StandardSerifed */:
                result.SetXHeightKind(XHeightKind.Standard);
                result.SetTerminalStyle(TerminalStyle.Serifed);
                break;
            case 5 /* HighTrimmed */:
                result.SetXHeightKind(XHeightKind.High);
                result.SetTerminalStyle(TerminalStyle.Trimmed);
                break;
            case 6 /* HighPointed */:
                result.SetXHeightKind(XHeightKind.High);
                result.SetTerminalStyle(TerminalStyle.Pointed);
                break;
            case 7 /* HighSerifed */:
                result.SetXHeightKind(XHeightKind.High);
                result.SetTerminalStyle(TerminalStyle.Serifed);
                break;
            case 8 /* ConstantTrimmed */:
                result.SetXHeightKind(XHeightKind.Constant);
                result.SetTerminalStyle(TerminalStyle.Trimmed);
                break;
            case 9 /* ConstantPointed */:
                result.SetXHeightKind(XHeightKind.Constant);
                result.SetTerminalStyle(TerminalStyle.Pointed);
                break;
            case 10 /* ConstantSerifed */:
                result.SetXHeightKind(XHeightKind.Constant);
                result.SetTerminalStyle(TerminalStyle.Serifed);
                break;
            case 11 /* LowTrimmed */:
                result.SetXHeightKind(XHeightKind.Low);
                result.SetTerminalStyle(TerminalStyle.Trimmed);
                break;
            case 12 /* LowPointed */:
                result.SetXHeightKind(XHeightKind.Low);
                result.SetTerminalStyle(TerminalStyle.Pointed);
                break;
            case 13 /* LowSerifed */:
                result.SetXHeightKind(XHeightKind.Low);
                result.SetTerminalStyle(TerminalStyle.Serifed);
                break;
            default:
                result.SetXHeightKind(XHeightKind.NoFit);
                result.SetTerminalStyle(TerminalStyle.NoFit);
                break;
        }

        // Codes 2 to 4 give a Constant midline and codes 5 to 7 a Ducking one, each stepping size
        // through Small, Standard and Large.
        switch (panose.aica)
        {
            case 0 /* Any */:
                result.SetMidlineVariation(MidlineVariation.Any);
                result.SetSizeKind(SizeKind.Any);
                break;
            case 1 /* NoFit */:
                result.SetMidlineVariation(MidlineVariation.NoFit);
                result.SetSizeKind(SizeKind.NoFit);
                break;
            case 2 /* ConstantStandard */:
                result.SetMidlineVariation(MidlineVariation.Constant);
                result.SetSizeKind(SizeKind.Small);
                break;
            case 3 /* ConstantNoWidth */:
                result.SetMidlineVariation(MidlineVariation.Constant);
                result.SetSizeKind(SizeKind.Standard);
                break;
            case 4 /* ConstantExtraWidth */:
                result.SetMidlineVariation(MidlineVariation.Constant);
                result.SetSizeKind(SizeKind.Large);
                break;
            case 5 /* DuckingStandard */:
                result.SetMidlineVariation(MidlineVariation.Ducking);
                result.SetSizeKind(SizeKind.Small);
                break;
            case 6 /* DuckingNoWidth */:
                result.SetMidlineVariation(MidlineVariation.Ducking);
                result.SetSizeKind(SizeKind.Standard);
                break;
            case 7 /* DuckingExtraWidth */:
                result.SetMidlineVariation(MidlineVariation.Ducking);
                result.SetSizeKind(SizeKind.Large);
                break;
            default:
                result.SetMidlineVariation(MidlineVariation.NoFit);
                result.SetSizeKind(SizeKind.NoFit);
                break;
        }

        return result;
    }

    /// <summary>
    /// Fills only family, weight, proportion, width, contrast, slant and size, so the other
    /// thirteen slots stay NoFit. The code fields are read differently than in FromText: aibu is
    /// proportion, aibv is width and aibw is contrast.
    /// </summary>
    private static Panose FromHandWritten(czy panose)
    {
        var result = new Panose(MinValue);

        result.SetFamilyKind(FamilyKind.HandWritten);

        var weight = panose.aibt switch {
            0 => FontWeight2.Any,
            1 => FontWeight2.NoFit,
            2 => FontWeight2.VeryLight,
            3 => FontWeight2.Light,
            4 => FontWeight2.Thin,
            5 => FontWeight2.Book,
            6 => FontWeight2.Medium,
            7 => FontWeight2.Demi,
            8 => FontWeight2.Bold,
            9 => FontWeight2.Heavy,
            10 => FontWeight2.Black,
            11 => FontWeight2.ExtraBlack,
            _ => FontWeight2.NoFit
        };

        result.SetFontWeight(weight);

        // Only codes 2 and 3 are concrete here, giving Proportional or Monospaced.
        var proportion = panose.aibu switch {
            0 => ProportionKind.Any,
            1 => ProportionKind.NoFit,
            2 => ProportionKind.Proportional,
            3 => ProportionKind.Monospaced,
            _ => ProportionKind.NoFit
        };

        result.SetProportionKind(proportion);

        // Width uses five concrete codes, VeryCondensed (2) through VeryExtended (6).
        // SuperCondensed and SuperExtended can only be reached from the Decorative builder.
        var width = panose.aibv switch {
            0 => WidthKind.Any,
            1 => WidthKind.NoFit,
            2 => WidthKind.VeryCondensed,
            3 => WidthKind.Condensed,
            4 => WidthKind.Normal,
            5 => WidthKind.Extended,
            6 => WidthKind.VeryExtended,
            _ => WidthKind.NoFit
        };

        result.SetWidthKind(width);

        var contrast = panose.aibw switch {
            0 => ContrastKind.Any,
            1 => ContrastKind.NoFit,
            2 => ContrastKind.None,
            3 => ContrastKind.VeryLow,
            4 => ContrastKind.Low,
            5 => ContrastKind.MediumLow,
            6 => ContrastKind.Medium,
            7 => ContrastKind.MediumHigh,
            8 => ContrastKind.High,
            9 => ContrastKind.VeryHigh,
            _ => ContrastKind.NoFit
        };

        result.SetContrastKind(contrast);

        // Slant is decided by ranges. Codes 0 and 1 are matched first, then codes up to 5 give
        // Normal, codes up to 13 give Oblique and anything larger gives NoFit; for example, code 7
        // gives Oblique.
        var slant = panose.aiby switch {
            0 => SlantKind.Any,
            1 => SlantKind.NoFit,
            <= 5 => SlantKind.Normal,
            <= 13 => SlantKind.Oblique,
            _ => SlantKind.NoFit
        };

        result.SetSlantKind(slant);

        // Size folds pairs of codes together: 2 and 3 give Small, 4 gives Standard, and 5 and 6
        // give Large.
        var size = panose.aica switch {
            0 => SizeKind.Any,
            1 => SizeKind.NoFit,
            2 or 3 => SizeKind.Small,
            4 => SizeKind.Standard,
            5 or 6 => SizeKind.Large,
            _ => SizeKind.NoFit
        };

        result.SetSizeKind(size);

        return result;
    }

    /// <summary>
    /// Fills family, weight, width, contrast and the two serif slots, so the other fourteen slots
    /// stay NoFit.
    /// </summary>
    private static Panose FromDecorative(czy panose)
    {
        var result = new Panose(MinValue);

        result.SetFamilyKind(FamilyKind.Decorative);

        var weight = panose.aibt switch {
            0 => FontWeight2.Any,
            1 => FontWeight2.NoFit,
            2 => FontWeight2.VeryLight,
            3 => FontWeight2.Light,
            4 => FontWeight2.Thin,
            5 => FontWeight2.Book,
            6 => FontWeight2.Medium,
            7 => FontWeight2.Demi,
            8 => FontWeight2.Bold,
            9 => FontWeight2.Heavy,
            10 => FontWeight2.Black,
            11 => FontWeight2.ExtraBlack,
            _ => FontWeight2.NoFit
        };

        result.SetFontWeight(weight);

        // Unlike the other builders, this one reaches the full WidthKind range, from
        // SuperCondensed (-6) through SuperExtended (9).
        var width = panose.aibu switch {
            0 => WidthKind.Any,
            1 => WidthKind.NoFit,
            2 => WidthKind.SuperCondensed,
            3 => WidthKind.VeryCondensed,
            4 => WidthKind.Condensed,
            5 => WidthKind.Normal,
            6 => WidthKind.Extended,
            7 => WidthKind.VeryExtended,
            8 => WidthKind.SuperExtended,
            _ => WidthKind.NoFit
        };

        result.SetWidthKind(width);

        // Codes 10 to 12 reuse Low, Medium and High. Codes 4 and 10, for instance, produce the
        // same slot value and cannot be told apart by Distance or Equals.
        var contrast = panose.aibv switch {
            0 => ContrastKind.Any,
            1 => ContrastKind.NoFit,
            2 => ContrastKind.None,
            3 => ContrastKind.VeryLow,
            4 => ContrastKind.Low,
            5 => ContrastKind.MediumLow,
            6 => ContrastKind.Medium,
            7 => ContrastKind.MediumHigh,
            8 => ContrastKind.High,
            9 => ContrastKind.VeryHigh,
            10 => ContrastKind.Low,
            11 => ContrastKind.Medium,
            12 => ContrastKind.High,
            _ => ContrastKind.NoFit
        };

        result.SetContrastKind(contrast);

        // Serif styles come from aibw using the same split as aibs in FromText: codes 2 to 10 pick
        // a CoveSerifStyle and codes 11 to 15 a SansSerifStyle, with the other slot left NoFit.
        switch (panose.aibw)
        {
            case 0 /* Any */:
                result.SetSansSerifStyle(SansSerifStyle.Any);
                result.SetCoveSerifStyle(CoveSerifStyle.Any);
                break;
            case 1 /* NoFit */:
                result.SetSansSerifStyle(SansSerifStyle.NoFit);
                result.SetCoveSerifStyle(CoveSerifStyle.NoFit);
                break;
            default:
                if (panose.aibw < 11) // Fixed values.
                {
                    result.SetSansSerifStyle(SansSerifStyle.NoFit);

                    var bracketedMappings = panose.aibw switch {
                        2 => CoveSerifStyle.Cove,
                        3 => CoveSerifStyle.ObtuseCove,
                        4 => CoveSerifStyle.SquareCove,
                        5 => CoveSerifStyle.ObtuseSquareCove,
                        6 => CoveSerifStyle.Square,
                        7 => CoveSerifStyle.Thin,
                        8 => CoveSerifStyle.Oval,
                        9 => CoveSerifStyle.Exaggerated,
                        10 => CoveSerifStyle.Triangle,
                        _ => throw new NotSupportedException()
                    };

                    result.SetCoveSerifStyle(bracketedMappings);
                }
                else if (panose.aibw <= 15) // Range values.
                {
                    var rangeMappings = panose.aibw switch {
                        11 => SansSerifStyle.Normal,
                        12 => SansSerifStyle.Obtuse,
                        13 => SansSerifStyle.Perpendicular,
                        14 => SansSerifStyle.Flared,
                        15 => SansSerifStyle.Rounded,
                        _ => throw new NotSupportedException()
                    };

                    result.SetSansSerifStyle(rangeMappings);
                    result.SetCoveSerifStyle(CoveSerifStyle.NoFit);
                }
                else // Invalid values.
                {
                    result.SetSansSerifStyle(SansSerifStyle.NoFit);
                    result.SetCoveSerifStyle(CoveSerifStyle.NoFit);
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Sets only the family and proportion slots, reading proportion from aibu as FromHandWritten
    /// does, so the other eighteen slots stay NoFit.
    /// </summary>
    private static Panose FromSymbol(czy panose)
    {
        var result = new Panose(MinValue);

        result.SetFamilyKind(FamilyKind.Symbol);

        var proportion = panose.aibu switch
        {
            0 => ProportionKind.Any,
            1 => ProportionKind.NoFit,
            2 => ProportionKind.Proportional,
            3 => ProportionKind.Monospaced,
            _ => ProportionKind.NoFit
        };

        result.SetProportionKind(proportion);

        return result;
    }

    /// <summary>
    /// Each accessor casts the raw slot to its enum without any check. A value outside the declared
    /// members, such as one filled in through the sbyte constructor, comes back as an undeclared
    /// enum value.
    /// </summary>
    public FamilyKind GetFamilyKind() => (FamilyKind)this.components[0];
    public SansSerifStyle GetSansSerifStyle() => (SansSerifStyle)this.components[1];
    public CoveSerifStyle GetCoveSerifStyle() => (CoveSerifStyle)this.components[2];
    public FontWeight2 GetFontWeight() => (FontWeight2)this.components[3];
    public WidthKind GetWidthKind() => (WidthKind)this.components[4];
    public SpacingKind GetSpacingKind() => (SpacingKind)this.components[5];
    public ProportionKind GetProportionKind() => (ProportionKind)this.components[6];
    public ContrastKind GetContrastKind() => (ContrastKind)this.components[7];
    public StrokeVariation GetStrokeVariation() => (StrokeVariation)this.components[8];
    public ArmStyle GetArmStyle() => (ArmStyle)this.components[9];
    public Straightness GetStraightness() => (Straightness)this.components[10];
    public LetterformShape GetLetterformShape() => (LetterformShape)this.components[11];
    public StrokeCount GetStrokeCount() => (StrokeCount)this.components[12];
    public SlantKind GetSlantKind() => (SlantKind)this.components[13];
    public CenteringKind GetCenteringKind() => (CenteringKind)this.components[14];
    public FinishKind GetFinishKind() => (FinishKind)this.components[15];
    public XHeightKind GetXHeightKind() => (XHeightKind)this.components[16];
    public TerminalStyle GetTerminalStyle() => (TerminalStyle)this.components[17];
    public MidlineVariation GetMidlineVariation() => (MidlineVariation)this.components[18];
    public SizeKind GetSizeKind() => (SizeKind)this.components[19];

    /// <summary>
    /// Overlay values of <paramref name="value"/> onto this <see cref="Panose"/>.
    /// </summary>
    public Panose Merge(Panose value)
    {
        // Rewrites this vector's own array in place through a ref, so the receiver, the returned
        // copy and any other copy sharing the array all see the result. For each slot: NoFit on
        // the left takes the right value whatever it is, Any takes it unless it is NoFit, 0 takes
        // it unless it is NoFit or Any, and any other left value is kept. For example, left
        // [NoFit, Any, 0, 3] with right [2, NoFit, 5, 7] gives [2, Any, 5, 3].
        for (int i = 0; i < this.components.Length; i++)
        {
            ref var lhsPart = ref this.components[i];
            var rhsPart = value.components[i];

            // Zero counts as overridable even though many enums declare a real member at 0, such
            // as Text, Normal or Book. A slot that genuinely holds such a member is therefore
            // replaced by any concrete value on the right.
            if (lhsPart == MinValue) lhsPart = rhsPart;
            else if (lhsPart == MaxValue && rhsPart != MinValue) lhsPart = rhsPart;
            else if (lhsPart == 0 && rhsPart != MinValue && rhsPart != MaxValue) lhsPart = rhsPart;
        }

        // Returns a copy of the struct that shares the mutated array with the receiver.
        return this;
    }

    /// <summary>
    /// Compute the difference between <paramref name="lhs"/> and <paramref name="rhs"/>.
    /// </summary>
    public static double Distance(Panose lhs, Panose rhs, ReadOnlySpan<double> weights)
    {
        // The result value should be equal or greater to 0, meaning:
        // - 0 for perfect match.
        // - greater values for other matches compared to 0.
        var result = 0d;

        // weights[i] pairs with slot i, so weights may be shorter than the twenty slots but not
        // longer, because its length drives the indexing of both arrays. A weight of zero drops
        // its slot from the sum.
        for (int i = 0; i < weights.Length; i++)
        {
            var lhsPart = lhs.components[i];
            var rhsPart = rhs.components[i];

            double comparisonResult;
            // NoFit is tested before Any, so NoFit against Any still costs 1. That penalty is
            // larger than any concrete gap, because the widest gap in a slot is one less than its
            // range size times its scale, which stays below 1; for example, ContrastKind None
            // against VeryHigh gives 28/29, about 0.966.
            if (lhsPart == MinValue || rhsPart == MinValue)
            {
                comparisonResult = 1; // No fit.
            }
            else if (lhsPart == MaxValue || rhsPart == MaxValue)
            {
                // Any.
                comparisonResult = Panose.componentScales[i] / 2;
            }
            else // Use weighted distance between the values.
            {
                // The subtraction happens in int, so sbyte values cannot overflow. For example,
                // FontWeight2 Book (0) against Bold (4) with a scale of 1/23 gives 4/23, about
                // 0.174, whereas Any on either side costs half a step, 1/46, about 0.022.
                comparisonResult = Math.Abs(rhsPart - lhsPart) * Panose.componentScales[i];
            }

            // Squaring before weighting lets large gaps in a slot dominate. The Book against Bold
            // case adds about 0.0302 times its weight, and a NoFit slot adds exactly its weight.
            result += weights[i] * comparisonResult * comparisonResult;
        }

        return result;
    }

    /// <summary>
    /// Serves a number that can be used in hashing algorithms.
    /// </summary>
    public override int GetHashCode()
    {
        // Packs the slots four to an int. Each value is cast to byte so a negative one contributes
        // only its low eight bits instead of sign-extending over its neighbours; for example,
        // NoFit (-128) becomes 0x80.
        var data = this.components;
        // When the length is not a multiple of four, the leftover leading bytes seed the result.
        // With twenty slots the remainder is 0, so the seed is 0 and the loop takes five full
        // chunks starting at index 0.
        var remainingLength = data.Length % 4;
        var result = remainingLength switch {
            1 => data[0],
            2 => (byte)data[1] << 8 | (byte)data[0],
            3 => (byte)data[2] << 16 | (byte)data[1] << 8 | (byte)data[0],
            _ => 0
        };

        // Each step passes the running value through ewz.aufb and adds the next chunk, with slot i
        // in the low byte and slot i+3 in the high byte.
        for (var i = remainingLength; i < data.Length; i += 4)
            result = ewz.aufb(result) + ((byte)data[i + 3] << 24 | (byte)data[i + 2] << 16 | (byte)data[i + 1] << 8 | (byte)data[i]);

        // The accumulated value goes through ewz.aufc before it is returned. Only components are
        // read, so vectors that are equal under Equals produce the same hash.
        return ewz.aufc(result);
    }

    public bool Equals(Panose value)
    {
        // Compares slot by slot and stops at the first difference. Both arrays must have the same
        // length, which holds for every vector created through the public constructor.
        for (int i = 0; i < this.components.Length; i++)
        {
            if (this.components[i] != value.components[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A boxed comparison unpacks the other value and reuses the slot-by-slot check; anything that
    /// is not a Panose, null included, is unequal.
    /// </summary>
    public override bool Equals([NotNullWhen(true)] object? obj) => obj is Panose other && this.Equals(other);

    /// <summary>
    /// For each of the twenty slots in index order, emits a label fetched from StringLookup, the
    /// member name from the matching accessor and the raw sbyte. The separators between these parts
    /// come from the same lookup, repeat from slot to slot, and only the final one differs.
    /// Undeclared values print as plain numbers through the standard enum formatting.
    /// </summary>
    public override string ToString() =>
        $"{StringLookup.ogo(-1326192542)}{StringLookup.ogo(-1326094819)}{this.GetFamilyKind()}{StringLookup.ogo(-1325964557)}{this.components[0]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326192512)}{StringLookup.ogo(-1326094819)}{this.GetSansSerifStyle()}{StringLookup.ogo(-1325964557)}{this.components[1]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326192476)}{StringLookup.ogo(-1326094819)}{this.GetCoveSerifStyle()}{StringLookup.ogo(-1325964557)}{this.components[2]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326192420)}{StringLookup.ogo(-1326094819)}{this.GetFontWeight()}{StringLookup.ogo(-1325964557)}{this.components[3]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326192440)}{StringLookup.ogo(-1326094819)}{this.GetWidthKind()}{StringLookup.ogo(-1325964557)}{this.components[4]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326192412)}{StringLookup.ogo(-1326094819)}{this.GetSpacingKind()}{StringLookup.ogo(-1325964557)}{this.components[5]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190820)}{StringLookup.ogo(-1326094819)}{this.GetProportionKind()}{StringLookup.ogo(-1325964557)}{this.components[6]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190839)}{StringLookup.ogo(-1326094819)}{this.GetContrastKind()}{StringLookup.ogo(-1325964557)}{this.components[7]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190813)}{StringLookup.ogo(-1326094819)}{this.GetStrokeVariation()}{StringLookup.ogo(-1325964557)}{this.components[8]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190783)}{StringLookup.ogo(-1326094819)}{this.GetArmStyle()}{StringLookup.ogo(-1325964557)}{this.components[9]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190740)}{StringLookup.ogo(-1326094819)}{this.GetStraightness()}{StringLookup.ogo(-1325964557)}{this.components[10]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190710)}{StringLookup.ogo(-1326094819)}{this.GetLetterformShape()}{StringLookup.ogo(-1325964557)}{this.components[11]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190675)}{StringLookup.ogo(-1326094819)}{this.GetStrokeCount()}{StringLookup.ogo(-1325964557)}{this.components[12]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190656)}{StringLookup.ogo(-1326094819)}{this.GetSlantKind()}{StringLookup.ogo(-1325964557)}{this.components[13]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190619)}{StringLookup.ogo(-1326094819)}{this.GetCenteringKind()}{StringLookup.ogo(-1325964557)}{this.components[14]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326191097)}{StringLookup.ogo(-1326094819)}{this.GetFinishKind()}{StringLookup.ogo(-1325964557)}{this.components[15]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326191068)}{StringLookup.ogo(-1326094819)}{this.GetXHeightKind()}{StringLookup.ogo(-1325964557)}{this.components[16]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326191034)}{StringLookup.ogo(-1326094819)}{this.GetTerminalStyle()}{StringLookup.ogo(-1325964557)}{this.components[17]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190984)}{StringLookup.ogo(-1326094819)}{this.GetMidlineVariation()}{StringLookup.ogo(-1325964557)}{this.components[18]}{StringLookup.ogo(-1326192486)}" +
        $"{StringLookup.ogo(-1326190975)}{StringLookup.ogo(-1326094819)}{this.GetSizeKind()}{StringLookup.ogo(-1325964557)}{this.components[19]}{StringLookup.ogo(-1325993082)}";

    /// <summary>
    /// Get the reciprocal of the count of the valid value range for each of <paramref name="valueTypes"/>.
    /// </summary>
    private static double[] GetComponentScales(ReadOnlySpan<Type> valueTypes)
    {
        // Validates each enum and measures the span of its concrete members, leaving out NoFit
        // (-128) and Any (64). The scale is one over the count of integers from the smallest to
        // the biggest member; for example, FamilyKind's -5, -2, 0 and 1 give 1/7, and SlantKind's
        // 0 and 1 give 1/2.
        int value;
        double[] result = new double[valueTypes.Length];
        for (int i = 0; i < valueTypes.Length; i++)
        {
            var valueType = valueTypes[i];
            // Only enum types are accepted; any other type makes static initialization fail.
            if (valueType.IsEnum == false)
            {
                throw new InvalidOperationException();
            }

            var values = Enum.GetValues(valueType);
            var smallestValue = Int32.MaxValue;
            var biggestValue = Int32.MinValue;

            bool isNoFitDeclared = false;
            bool isBetweenDeclared = false;
            bool isZeroDeclared = false;

            // continue keeps NoFit and Any out of the range, while zero only breaks out of the
            // switch, so it still counts as a concrete member.
            for (int j = 0; j < values.Length; j++)
            {
                value = Convert.ToInt32(values.GetValue(j));
                switch (value)
                {
                    // No fit.
                    case MinValue /* -128 */:
                        isNoFitDeclared = true;
                        continue;
                    // Any.
                    case MaxValue /* 64 */:
                        isBetweenDeclared = true;
                        continue;
                    // Zero.
                    case 0:
                        isZeroDeclared = true;
                        break;
                }

                if (value < smallestValue)
                {
                    smallestValue = value;
                }
                if (value > biggestValue)
                {
                    biggestValue = value;
                }
            }

            // Every enum must declare NoFit, Any and a zero member, otherwise static
            // initialization fails.
            if (isNoFitDeclared == false || isBetweenDeclared == false || isZeroDeclared == false)
            {
                throw new InvalidOperationException();
            }

            // At least two distinct concrete members are required, so the divisor below is at
            // least 2 and every scale is at most 1/2.
            if (biggestValue <= smallestValue)
            {
                throw new InvalidOperationException();
            }

            // Counts the whole integer span, not the number of declared members. For example,
            // ContrastKind declares eight concrete members but spans 0 to 28, which gives 1/29.
            result[i] = 1d / (biggestValue - smallestValue + 1);
        }

        return result;
    }

    #endregion

    #region Data

    /// <summary>
    /// Equal to <c>unchecked((sbyte)-128)</c> meaning no match.
    /// </summary>
    private const sbyte MinValue = -128;

    /// <summary>
    ///  Equal to <c>64</c> meaning any match.
    /// </summary>
    private const sbyte MaxValue = 64;

    // 0 means exact match.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly sbyte[] components;

    #endregion

    #region FamilyKind

    /// <summary>
    /// Distance uses member values as positions, and FromFamilyKind maps czy codes onto them. For
    /// example, Decorative (-5) against Text (0) is a gap of 5, which at the 1/7 scale costs about
    /// 0.714.
    /// </summary>
    public enum FamilyKind : sbyte
    {
        NoFit = Panose.MinValue,

        Decorative = -5,
        HandWritten = -2,
        Text = 0,
        Symbol = 1,

        Any = Panose.MaxValue,
    }

    #endregion

    #region MidlineVariation

    public enum MidlineVariation : sbyte
    {
        NoFit = Panose.MinValue,

        Constant = 0,
        Ducking = 1,

        Any = Panose.MaxValue,
    }

    #endregion

    #region Straightness

    public enum Straightness : sbyte
    {
        NoFit = Panose.MinValue,

        Straight = 0,
        NonStraight = 1,

        Any = Panose.MaxValue,
    }

    #endregion

    #region SansSerifStyle

    /// <summary>
    /// The members span -9 to 3, giving a 1/13 scale. Rounded against Perpendicular is the widest
    /// gap, 12/13.
    /// </summary>
    public enum SansSerifStyle : sbyte
    {
        NoFit = Panose.MinValue,

        Rounded = -9,
        Flared = -4,
        Normal = 0,
        Obtuse = 1,
        Perpendicular = 3,

        Any = Panose.MaxValue,
    }

    #endregion

    #region StrokeVariation

    public enum StrokeVariation : sbyte
    {
        NoFit = Panose.MinValue,

        NoVariation = 0,
        Gradual = 1,
        Rapid = 3,
        Instant = 6,

        Any = Panose.MaxValue,
    }

    #endregion

    #region StrokeCount

    /// <summary>
    /// Single (-1) and Double (2) sit on either side of None (0). The span -1 to 2 gives a scale of
    /// 1/4, so Single against Double costs 0.75.
    /// </summary>
    public enum StrokeCount : sbyte
    {
        NoFit = Panose.MinValue,

        Single = -1,
        None = 0,
        Double = 2,

        Any = Panose.MaxValue,
    }

    #endregion

    #region CoveSerifStyle

    /// <summary>
    /// This enum has the widest concrete span here, Exaggerated (-39) to Square (5), or 45
    /// positions. Neighbours such as Cove (0) and SquareCove (2) therefore differ by only 2/45 in
    /// Distance.
    /// </summary>
    public enum CoveSerifStyle : sbyte
    {
        NoFit = Panose.MinValue,

        Exaggerated = -39,
        Oval = -19,
        Triangle = -9,
        Thin = -4,
        ObtuseCove = -1,
        Cove = 0,
        SquareCove = 2,
        ObtuseSquareCove = 3,
        Square = 5,

        Any = Panose.MaxValue,
    }

    #endregion

    #region SpacingKind

    public enum SpacingKind : sbyte
    {
        NoFit = Panose.MinValue,

        OldStyle = -1,
        Modern = 0,
        EvenWidth = 2,

        Any = Panose.MaxValue,
    }

    #endregion

    #region ProportionKind

    public enum ProportionKind : sbyte
    {
        NoFit = Panose.MinValue,

        Proportional = 0,
        Monospaced = 1,

        Any = Panose.MaxValue,
    }

    #endregion

    #region Weight

    /// <summary>
    /// The concrete members span -9 to 13, 23 positions, so weight gaps are scaled by 1/23. Book
    /// sits at 0, the value Merge treats as overridable.
    /// </summary>
    public enum FontWeight2 : sbyte
    {
        NoFit = Panose.MinValue,

        VeryLight = -9,
        Light = -5,
        Thin = -2,
        Book = 0,
        Medium = 1,
        Demi = 3,
        Bold = 4,
        Heavy = 6,
        Black = 9,
        ExtraBlack = 13,

        Any = Panose.MaxValue,
    }

    #endregion

    #region WidthKind

    /// <summary>
    /// SuperCondensed and SuperExtended are set only by the Decorative builder, but they still
    /// widen the span to -6 through 9. Width gaps from every builder are therefore scaled by 1/16.
    /// </summary>
    public enum WidthKind : sbyte
    {
        NoFit = Panose.MinValue,

        SuperCondensed = -6,
        VeryCondensed = -3,
        Condensed = -1,
        Normal = 0,
        Extended = 2,
        VeryExtended = 5,
        SuperExtended = 9,

        Any = Panose.MaxValue,
    }

    #endregion

    #region ContrastKind

    /// <summary>
    /// The gap between neighbours grows by one at each step (1, 2, 3 up to 7), so contrast
    /// differences weigh more at the high end. The span 0 to 28 gives a scale of 1/29.
    /// </summary>
    public enum ContrastKind : sbyte
    {
        NoFit = Panose.MinValue,

        None = 0,
        VeryLow = 1,
        Low = 3,
        MediumLow = 6,
        Medium = 10,
        MediumHigh = 15,
        High = 21,
        VeryHigh = 28,

        Any = Panose.MaxValue,
    }

    #endregion

    #region LetterformShape

    public enum LetterformShape : sbyte
    {
        NoFit = Panose.MinValue,

        Horizontal = -1,
        Wedge = 0,
        Vertical = 2,

        Any = Panose.MaxValue,
    }

    #endregion

    #region ArmStyle

    /// <summary>
    /// Diagnonal is the zero member, and the span -2 to 3 gives a scale of 1/6.
    /// </summary>
    public enum ArmStyle : sbyte
    {
        NoFit = Panose.MinValue,

        Vertical = -2,
        Diagnonal = 0,
        Transitional = 1,
        Horizontal = 3,

        Any = Panose.MaxValue,
    }

    #endregion

    #region XHeightKind

    /// <summary>
    /// Constant (-3) sits below Low (-1), and the span -3 to 2 gives a scale of 1/6.
    /// </summary>
    public enum XHeightKind : sbyte
    {
        NoFit = Panose.MinValue,

        Constant = -3,
        Low = -1,
        Standard = 0,
        High = 2,

        Any = Panose.MaxValue,
    }

    #endregion

    #region SlantKind

    /// <summary>
    /// An enum with two concrete members has a scale of 1/2, so before squaring a mismatch costs
    /// 0.5, Any costs 0.25 and NoFit costs 1.
    /// </summary>
    public enum SlantKind : sbyte
    {
        NoFit = Panose.MinValue,

        Normal = 0,
        Oblique = 1,

        Any = Panose.MaxValue,
    }

    #endregion

    #region CenteringKind

    public enum CenteringKind : sbyte
    {
        NoFit = Panose.MinValue,

        Centered = 0,
        OffCenter = 1,

        Any = Panose.MaxValue,
    }

    #endregion

    #region FinishKind

    /// <summary>
    /// The span -5 to 4 covers ten positions, giving a scale of 1/10; Contact against Square is the
    /// widest gap, 0.9.
    /// </summary>
    public enum FinishKind : sbyte
    {
        NoFit = Panose.MinValue,

        Contact = -5,
        Weighted = -3,
        Boxed = -1,
        Flattened = 0,
        Rounded = 2,
        Square = 4,

        Any = Panose.MaxValue,
    }

    #endregion

    #region TerminalStyle

    public enum TerminalStyle : sbyte
    {
        NoFit = Panose.MinValue,

        Pointed = -1,
        Trimmed = 0,
        Serifed = 2,

        Any = Panose.MaxValue,
    }

    #endregion

    #region SizeKind

    public enum SizeKind : sbyte
    {
        NoFit = Panose.MinValue,

        Small = -2,
        Standard = 0,
        Large = 1,

        Any = Panose.MaxValue,
    }

    #endregion
}
