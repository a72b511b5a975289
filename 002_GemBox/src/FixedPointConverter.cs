/*
 * Converts one component's samples from the inner stage into signed-magnitude fixed-point ints,
 * with the sign in bit 31 and the magnitude below it. SetItem either takes ints straight from the
 * inner stage (combined value 3) or copies floats out of the reusable buffer. The grid picks one
 * of three modes per component: CanMerge uses a plain left shift, and otherwise a float scale is
 * built from kernelParser's max, with HasRange choosing between two formulas. InitializeField and
 * the three recursive helpers walk a four-child node tree, where awqp marks an inner node. The max
 * is rounded through EncodeFloat and ConvertFloatExpToFloatFunc before the scale is built.
 */
using System;

internal sealed class FixedPointConverter : CodecBase2 {
    /// <summary>
    /// The low 11 bits of an encoded float hold the mantissa fraction in 2048ths.
    /// </summary>
    public static readonly int MantissaMask = 2047;
    /// <summary>
    /// The exponent sits at bit 11 and above. It is capped at this value on encode and masked to 5
    /// bits on decode.
    /// </summary>
    public static readonly int MaxExponent = 31;
    
    /// <summary>
    /// Dividing a natural log by this gives a base-2 log.
    /// </summary>
    private static double Ln2 = Math.Log(2);
    
    private ConstraintGrid grid;
    private KernelParser kernelParser;
    private TableSpecParser2 specParser;
    /// <summary>
    /// Float buffer that SetItem replaces with whatever the inner stage returns. Its value is
    /// cleared when the inner stage yields null.
    /// </summary>
    private BufferData buffer;
    
    public FixedPointConverter(IMutableTableFormat type, ImageFilterSet state) : base(type) {
        grid = state.aptc;
        kernelParser = state.aptd;
        specParser = state.apte;
    }
    
    public ConstraintGrid GetPrimaryTable() => grid;

    public override int ComputeOffset(int component, int value) => (int)specParser.__n381a739e9ee4140a7f03b76b(component, value);

    /// <summary>
    /// CanMerge and HasRange read grid cells for (aing, component). Together they choose SetItem's
    /// conversion mode and which precision helper __n09bbf850cf78f12400f1decf uses.
    /// </summary>
    public override bool CanMerge(int i, int j) => grid.IsCellMarked(i, j);
    public override bool HasRange(int v, int v_min) => grid.IsCellAlternate(v, v_min);
    public override CodingParameters InsertItem(int component, CodingParameters fixedImage) => SetItem(component, fixedImage);


    public override CodingParameters SetItem(int component, CodingParameters fixedImage) {
        int start;
        int[] imgPixelsFix;
        int x, y, span;
        float scale, max;
        int expShift;
        float max2;
        int nCompsIn;
        float[] imgPixels = null;

        // nCompsIn is the base of every Precision formula below, which all start from nCompsIn -
        // 1.
        nCompsIn = (int)specParser.__n381a739e9ee4140a7f03b76b(aing, component);
        // When the combined value is 3, the inner stage fills fixedImage's int array, which is
        // converted in place. Otherwise floats arrive in the buffer and are copied into
        // fixedImage.
        bool isIdentity = inner.GetCombinedValue(aing, component) == 3;
        if (fixedImage == null) {
            fixedImage = new IntArrayValue();
        }

        BufferData image = buffer;

        if (isIdentity) {
            fixedImage = inner.SetItem(component, fixedImage);

            if (fixedImage == null)
                return null;

            imgPixelsFix = (int[])fixedImage.GetValue();
        } else {
            image = (BufferData)inner.InsertItem(component, image);

            if (image == null) {
                buffer.SetValue(null);
                return null;
            }

            buffer = image;

            imgPixels = (float[])image.GetValue();
            imgPixelsFix = (int[])fixedImage.GetValue();

            // The int array is reused and only reallocated when it is null or shorter than Levels
            // × Layers; a longer array is kept.
            if (imgPixelsFix is null || imgPixelsFix.Length < image.Levels * image.Layers) {
                imgPixelsFix = new int[image.Levels * image.Layers];
                fixedImage.SetValue(imgPixelsFix);
            }

            fixedImage.CodeBlockHeight = image.CodeBlockHeight;
            fixedImage.CodeBlockWidth = image.CodeBlockWidth;
            fixedImage.Transform = image.Transform;
            fixedImage.TileWidth = image.TileWidth;
            fixedImage.TileHeight = image.TileHeight;
            fixedImage.Levels = image.Levels;
            fixedImage.Layers = image.Layers;
            fixedImage.Scale = image.Scale;

            // The output is packed: offset 0, and a row stride (ComponentCount) equal to the width
            // (Levels). This is what lets the loops below index it as width × height.
            fixedImage.Progression = 0;
            fixedImage.ComponentCount = fixedImage.Levels;
        }

        int width = fixedImage.Levels;
        int height = fixedImage.Layers;
        Slice format = fixedImage.Transform;
        if (CanMerge(aing, component)) {
            // Integer mode. Precision p leads to a left shift of 31 - p; for example, p = 10 gives
            // expShift 21 and ScaleX 2^21.
            fixedImage.Precision = nCompsIn - 1 + inner.__ndd04950c3559348f0e38c471(component) + format.awqu;
            expShift = 31 - fixedImage.Precision;
            fixedImage.ScaleX = 1 << expShift;

            start = width*height - 1;
            // The loop runs from the last sample back to the first. A negative result is stored as
            // int.MinValue | -y; for example, -5 << 21 is stored as 0x80000000 | 10485760.
            for (int i = start; i >= 0; i--) {
                y = imgPixelsFix[i] << expShift;
                imgPixelsFix[i] = y < 0 ? int.MinValue | -y : y;
            }
        } else {
            max = (float)kernelParser.__n381a739e9ee4140a7f03b76b(aing, component);
            if (HasRange(aing, component)) {
                // Example: nCompsIn 9, awqr 2 and max 6 give 8 + 2 - floor(log2 6) = 8, with max2
                // = 6/4 = 1.5.
                fixedImage.Precision = nCompsIn - 1 + format.awqr - (int)Math.Floor(Math.Log(max) / Ln2);
                max2 = max / (1 << format.awqr);
            } else {
                // Without a range, max is first divided by ayhb × 2^awqu, and the same quotient
                // becomes max2.
                fixedImage.Precision = nCompsIn - 1 - (int)Math.Floor(Math.Log(max / (format.ayhb * (1 << format.awqu))) / Ln2);
                max2 = max / (format.ayhb * (1 << format.awqu));
            }

            expShift = 31 - fixedImage.Precision;

            // Rounding max2 through the 11-bit mantissa form means the scale is built from the
            // representable value, not the raw one.
            max2 = ConvertFloatExpToFloatFunc(EncodeFloat(max2));
            // Create the scale we will need.
            scale = 1 / ((1L << inner.__ndd04950c3559348f0e38c471(component) + format.awqu)*max2);
            scale *= 1 << expShift - inner.GetAdjustedValue(component);
            fixedImage.ScaleX = scale;

            // Save what is going to be used as the actual max.
            fixedImage.ScaleY = (1L << inner.__ndd04950c3559348f0e38c471(component) + format.awqu)*max2;

            if (isIdentity) {
                start = width*height - 1;
                for (int i = start; i >= 0; i--) {
                    // The cast truncates toward zero before the sign-magnitude packing.
                    y = (int)(imgPixelsFix[i]*scale);
                    imgPixelsFix[i] = y < 0 ? int.MinValue | -y : y;
                }
            } else {
                int dest = width*height - 1;
                // src starts at the last sample of the last row: offset + (height-1) × stride +
                // width - 1. For example, offset 0, stride 10, width 8 and height 3 give src 27
                // and dest 23.
                int src = image.Progression + (height - 1)*image.ComponentCount + width - 1;
                // The inner loop copies one row right to left while dest is at or above span, the
                // first index of that output row. src then skips the stride padding and span moves
                // up one row; in the example, src 19 becomes 17, the last sample of the middle
                // row.
                for (span = width*(height - 1); dest >= 0;) {
                    for (; dest >= span; dest--, src--) {
                        x = (int)(imgPixels[src]*scale);
                        imgPixelsFix[dest] = x < 0 ? int.MinValue | -x : x;
                    }

                    src -= (image.ComponentCount - width);
                    span -= width;
                }
            }
        }

        return fixedImage;
    }
    
    /// <summary>
    /// Sets ayhc once, skipping nodes where it is already positive. A leaf in merge mode gets
    /// 2^(-2n) × ayhb². A leaf with a range gets max² × 2^(2(awqu-awqr)) × ayhb². Any other leaf
    /// gets max². An inner node initializes its four children and takes 1.
    /// </summary>
    protected internal override void InitializeField(Slice component, int v_min) {
        if (component.ayhc > 0)
            return;

        if (!component.awqp) {
            if (CanMerge(aing, v_min)) {
                component.ayhc = (float)Math.Pow(2, -(inner.__ndd04950c3559348f0e38c471(v_min) << 1))*component.ayhb*component.ayhb;
            } else {
                float max = (float)kernelParser.__n381a739e9ee4140a7f03b76b(aing, v_min);
                if (HasRange(aing, v_min)) {
                    component.ayhc = max*max*(float)Math.Pow(2, component.awqu - component.awqr << 1)*component.ayhb*component.ayhb;
                } else
                    component.ayhc = max*max;
            }
        } else {
            InitializeField((Slice)component.__nce3da4beeb1c9382148e72be(), v_min);
            InitializeField((Slice)component.__nb67c5b573e556f8bcf599324(), v_min);
            InitializeField((Slice)component.__nf5930fe18fc70051581c9b8c(), v_min);
            InitializeField((Slice)component.__n9f849671f3ffc0d129559c53(), v_min);

            component.ayhc = 1;
        }
    }

    /// <summary>
    /// roundExp = ceil(-log2 v) puts v × 2^roundExp in [1, 2); the fraction above 1 is stored in
    /// 2048ths. For example, v = 0.3 gives exponent 2 and mantissa round(0.2 × 2048) = 410, which
    /// decodes to 0.30005. Exponents above 31 collapse to 31 with mantissa 0.
    /// </summary>
    public static int EncodeFloat(float v) {
        int roundExp = (int)Math.Ceiling(-Math.Log(v) / Ln2);
        if (roundExp > MaxExponent) {
            return MaxExponent << 11;
        }

        return roundExp << 11 | (int)(((-v*(-1 << roundExp) - 1)*2048) + 0.5f);
    }
    
    /// <summary>
    /// Decodes as (1 + m/2048) / 2^e; both signs are negated, so the result stays positive.
    /// </summary>
    private static float ConvertFloatExpToFloatFunc(int v) => (-1 - (v & MantissaMask)/2048.0f)/(-1 << ((v >> 11) & MaxExponent));


    /// <summary>
    /// Returns the largest Precision over the component's node tree, using the leaf formula of
    /// whichever mode SetItem would pick.
    /// </summary>
    public override int __n09bbf850cf78f12400f1decf(int component) {
        TreeNodeBase comp = GetField(aing, component);
        if (CanMerge(aing, component))
            return GetMaxDecodeShiftBits(comp, component);
        else if (HasRange(aing, component))
            return GetMinMaxSubDownsampleExponent(comp, aing, component);
        return GetMinMaxSubCanvas(comp, aing, component);
    }

    /// <summary>
    /// The leaf formula matches merge-mode Precision but uses the node's own awqu. An inner node
    /// returns the maximum over its four children.
    /// </summary>
    private int GetMaxDecodeShiftBits(TreeNodeBase comp, int i) {
        int max2 = 0;
        int nCompsIn = (int)specParser.__n381a739e9ee4140a7f03b76b(aing, i);
        if (!comp.awqp) {
            return nCompsIn - 1 + inner.__ndd04950c3559348f0e38c471(i) + comp.awqu;
        }
        max2 = GetMaxDecodeShiftBits(comp.__nce3da4beeb1c9382148e72be(), i);
        int max3 = GetMaxDecodeShiftBits(comp.__nf5930fe18fc70051581c9b8c(), i);
        if (max3 > max2)
            max2 = max3;
        max3 = GetMaxDecodeShiftBits(comp.__nb67c5b573e556f8bcf599324(), i);
        if (max3 > max2)
            max2 = max3;
        max3 = GetMaxDecodeShiftBits(comp.__n9f849671f3ffc0d129559c53(), i);
        if (max3 > max2)
            max2 = max3;
        return max2;
    }

    private int GetMinMaxSubDownsampleExponent(TreeNodeBase comp, int compCtx, int component) {
        int max2 = 0;
        int nCompsIn = (int)specParser.__n381a739e9ee4140a7f03b76b(compCtx, component);
        if (!comp.awqp) {
            float max = (float)kernelParser.__n381a739e9ee4140a7f03b76b(compCtx, component);
            return nCompsIn - 1 + comp.awqr - (int)Math.Floor(Math.Log(max) / Ln2);
        }
        max2 = GetMinMaxSubDownsampleExponent(comp.__nce3da4beeb1c9382148e72be(), compCtx, component);
        int max3 = GetMinMaxSubDownsampleExponent(comp.__nf5930fe18fc70051581c9b8c(), compCtx, component);
        if (max3 > max2)
            max2 = max3;
        max3 = GetMinMaxSubDownsampleExponent(comp.__nb67c5b573e556f8bcf599324(), compCtx, component);
        if (max3 > max2)
            max2 = max3;
        max3 = GetMinMaxSubDownsampleExponent(comp.__n9f849671f3ffc0d129559c53(), compCtx, component);
        if (max3 > max2)
            max2 = max3;
        return max2;
    }

    private int GetMinMaxSubCanvas(TreeNodeBase comp, int compCtx, int component) {
        int max2 = 0;
        int nCompsIn = (int)specParser.__n381a739e9ee4140a7f03b76b(compCtx, component);
        if (!comp.awqp) {
            float max = (float)kernelParser.__n381a739e9ee4140a7f03b76b(compCtx, component);
            // Each leaf divides by its own ayhb and awqu, so leaves with different values give
            // different precisions.
            return nCompsIn - 1 - (int)Math.Floor(Math.Log(max / (((Slice)comp).ayhb * (1 << comp.awqu))) / Ln2);
        }
        max2 = GetMinMaxSubCanvas(comp.__nce3da4beeb1c9382148e72be(), compCtx, component);
        int max3 = GetMinMaxSubCanvas(comp.__nf5930fe18fc70051581c9b8c(), compCtx, component);
        if (max3 > max2)
            max2 = max3;
        max3 = GetMinMaxSubCanvas(comp.__nb67c5b573e556f8bcf599324(), compCtx, component);
        if (max3 > max2)
            max2 = max3;
        max3 = GetMinMaxSubCanvas(comp.__n9f849671f3ffc0d129559c53(), compCtx, component);
        if (max3 > max2)
            max2 = max3;
        return max2;
    }
}
