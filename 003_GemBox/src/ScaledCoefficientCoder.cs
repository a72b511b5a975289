/*
 * Converts one component's coefficients for the current tile, ccva, into a block of 32-bit
 * sign-magnitude integers, shifted left by 31 - qwm so their magnitude bits sit just below the
 * sign bit. Guard bits come from guardBitMap and step sizes from stepSizeMap. sampleLayer chooses
 * between the packed mode and the two step-based modes. TransformCore does the conversion and
 * caches the last float source in floatRecord. ComputeWeight fills per-node weights over a quad
 * tree. ComputeBitLength takes the largest qwm over the tree's leaves using the same formulas
 * TransformCore applies, so the two must change together.
 */
using System;
internal sealed class ScaledCoefficientCoder : BaseCoder
{
    private SampleLayer sampleLayer;
    private PatternGridLoader stepSizeMap;
    private IntegerMap guardBitMap;
    private FloatArrayRecord floatRecord;
    public ScaledCoefficientCoder(IIndexMapper mapper, ChartRenderSet renderSet)
    : base(mapper)
    {
        this.sampleLayer = renderSet.MarkerRenderer;
        this.stepSizeMap = renderSet.GridRenderer;
        this.guardBitMap = renderSet.TickRenderer;
    }
    /// <summary>
    /// Quantized scales hold an exponent from bit 11 upward and an 11-bit mantissa below it.
    /// MantissaMask extracts the mantissa, and MaxExponent both masks and caps the exponent.
    /// </summary>
    public static readonly int MantissaMask = 2047;
    public static readonly int MaxExponent = 31;
    private static double Log2 = Math.Log(2);
    public SampleLayer GetSourceLayer()
    {
        return this.sampleLayer;
    }
    public override int __n1424dd01b033baad2276bf4e(int tile, int component)
    {
        return (int)this.guardBitMap.__nbb0ea13209bef0a251011bbb(tile, component);
    }
    public override bool IsPackedBlock(int tile, int component)
    {
        return this.sampleLayer.__n52043842ea1322965763d630(tile, component);
    }
    public override bool __n0eec9b50bbef0a955a894ecd(int tile, int component)
    {
        return this.sampleLayer.__n0eec9b50bbef0a955a894ecd(tile, component);
    }
    public override AffineMatrix2 __nbd532513aa6377e83ddba321(int component, AffineMatrix2 block)
    {
        return this.TransformCore(component, block);
    }
    public override AffineMatrix2 TransformCore(int component, AffineMatrix2 block)
    {
        FloatArrayRecord source;
        int j;
        int value;
        int[] data;
        int height;
        int width;
        int shift;
        int i;
        int rowStart;
        float[] sourceData = null;
        int guardBits = (int)this.guardBitMap.__nbb0ea13209bef0a251011bbb(this.ccva, component);
        // When the helper reports 3, the component is taken as integer data fetched straight into
        // the block; any other value takes the float path.
        bool isInteger = CodecHelpers.__n5415a9158e8c95ec1e4c3d09(this.ccva, component) == 3;
        if (block == null)
        {
            block = new IntArrayValue();
        }
        source = this.floatRecord;
        if (isInteger)
        {
            block = CodecHelpers.__nbd532513aa6377e83ddba321(component, block);
            if (block == null)
            {
                return null;
            }
            data = (int[])block.__na1e6f34d67ea22b9bce7ec7d();
        }
        else
        {
            source = (FloatArrayRecord)CodecHelpers.__n3660c913f09df757b557e814(component, source);
            if (source == null)
            {
                this.floatRecord.AssignRawValue(null);
                return null;
            }
            this.floatRecord = source;
            sourceData = (float[])source.RawValue();
            data = (int[])block.__na1e6f34d67ea22b9bce7ec7d();
            // The int array is reused when it is big enough and replaced otherwise. The block then
            // takes the source's geometry with offset 0 and stride equal to width, because the
            // converted samples are stored tightly.
            if (data == null || data.Length < source.qwi * source.qwj)
            {
                data = new int[source.qwi * source.qwj];
                block.__n9fc70f9734f76b69e7fb6ed9(data);
            }
            block.qwg = source.qwg;
            block.qwf = source.qwf;
            block.qwh = source.qwh;
            block.qwd = source.qwd;
            block.qwe = source.qwe;
            block.qwi = source.qwi;
            block.qwj = source.qwj;
            block.qwn = source.qwn;
            block.qwk = 0;
            block.qwl = block.qwi;
        }
        width = block.qwi;
        height = block.qwj;
        CurveNode node = block.qwh;
        if (this.IsPackedBlock(this.ccva, component))
        {
            // Packed path: with 2 guard bits, a helper result of 8 and nodeOrder 1, qwm is 10 and
            // shift is 21, so each sample moves left 21 bits. A sample of -3 becomes 0x80000000 |
            // 6291456, which is sign-magnitude rather than two's complement.
            block.qwm = guardBits - 1 + CodecHelpers.__naef2f433e7c8f62e684460c5(component) + node.nodeOrder;
            shift = ScaledCoefficientCoder.MaxExponent - block.qwm;
            block.qwo = 1 << shift;
            for (j = width * height - 1; j >= 0; j--)
            {
                value = data[j] << shift;
                data[j] = ((value < 0) ? (-2147483648 | -value) : value);
            }
        }
        else
        {
            float step = (float)this.stepSizeMap.__nbb0ea13209bef0a251011bbb(this.ccva, component);
            float scale;
            if (this.__n0eec9b50bbef0a955a894ecd(this.ccva, component))
            {
                // In derived mode the bit count grows with node depth and shrinks with the floored
                // log2 of the step. A step of 3 at depth 2 with 2 guard bits gives 1 + 2 - 1 = 2.
                block.qwm = guardBits - 1 + node.depth - (int)Math.Floor(Math.Log((double)step) / ScaledCoefficientCoder.Log2);
                scale = step / (float)(1 << node.depth);
            }
            else
            {
                // The other mode divides the step by the node threshold times 2^nodeOrder before
                // taking the floored log2, and uses that same ratio as the scale.
                block.qwm = guardBits - 1 - (int)Math.Floor(Math.Log((double)(step / (node.threshold * (float)(1 << (int)node.nodeOrder)))) / ScaledCoefficientCoder.Log2);
                scale = step / (node.threshold * (float)(1 << (int)node.nodeOrder));
            }
            shift = ScaledCoefficientCoder.MaxExponent - block.qwm;
            // Round-tripping the scale through QuantizeFloat and DequantizeFloat limits it to the
            // precision of the exponent-and-11-bit-mantissa form.
            scale = ScaledCoefficientCoder.DequantizeFloat(ScaledCoefficientCoder.QuantizeFloat(scale));
            // factor undoes 2^(helper + nodeOrder) times the scale and applies the shift minus the
            // second helper's value. qwp keeps the forward scale, so qwo times qwp equals 2^(shift
            // - that value).
            float factor = 1f / ((float)(1L << (int)(CodecHelpers.__naef2f433e7c8f62e684460c5(component) + node.nodeOrder)) * scale);
            factor *= (float)(1 << shift - (int)CodecHelpers.__nbaaf53cd2e090ae2143050bc(component));
            block.qwo = factor;
            block.qwp = (float)(1L << (int)(CodecHelpers.__naef2f433e7c8f62e684460c5(component) + node.nodeOrder)) * scale;
            if (isInteger)
            {
                for (j = width * height - 1; j >= 0; j--)
                {
                    value = (int)((float)data[j] * factor);
                    data[j] = ((value < 0) ? (-2147483648 | -value) : value);
                }
            }
            else
            {
                // Float samples are read with the source's own offset qwk and stride qwl and
                // written tightly into data, both walking backwards. For width 3, height 2, offset
                // 10 and stride 5, source indexes 17, 16, 15 fill 5, 4, 3. The index then drops by
                // the stride gap of 2, and 12, 11, 10 fill 2, 1, 0.
                j = width * height - 1;
                i = source.qwk + (height - 1) * source.qwl + width - 1;
                rowStart = width * (height - 1);
                while (j >= 0)
                {
                    while (j >= rowStart)
                    {
                        value = (int)(sourceData[i] * factor);
                        data[j] = ((value < 0) ? (-2147483648 | -value) : value);
                        i--;
                        j--;
                    }
                    i -= source.qwl - width;
                    rowStart -= width;
                }
            }
        }
        return block;
    }
    protected internal override void ComputeWeight(CurveNode node, int component)
    {
        // A positive weight is kept as computed, so only zero or negative weights are filled in.
        if ((double)node.weight > 0.0)
        {
            return;
        }
        if (!node.HasChildren)
        {
            if (this.IsPackedBlock(this.ccva, component))
            {
                // A packed leaf weighs 2^(-2 * helper) times the threshold squared; a helper
                // result of 1 and threshold 2 give 0.25 * 4 = 1.
                node.weight = (float)Math.Pow(2.0, (double)(-(CodecHelpers.__naef2f433e7c8f62e684460c5(component) << 1))) * node.threshold * node.threshold;
                return;
            }
            float step = (float)this.stepSizeMap.__nbb0ea13209bef0a251011bbb(this.ccva, component);
            if (this.__n0eec9b50bbef0a955a894ecd(this.ccva, component))
            {
                // The subtraction binds before the shift, so the exponent is 2 * (nodeOrder -
                // depth). Step 0.5, nodeOrder 1, depth 2 and threshold 1 give 0.25 * 0.25 * 1 =
                // 0.0625.
                node.weight = step * step * (float)Math.Pow(2.0, (double)(node.nodeOrder - node.depth << 1)) * node.threshold * node.threshold;
                return;
            }
            node.weight = step * step;
            return;
        }
        else
        {
            this.ComputeWeight((CurveNode)node.GetTopLeft(), component);
            this.ComputeWeight((CurveNode)node.GetTopRight(), component);
            this.ComputeWeight((CurveNode)node.__nae594481b3914acafb31cdeb(), component);
            this.ComputeWeight((CurveNode)node.GetBottomRight(), component);
            // An inner node gets weight 1 after its four children are filled in.
            node.weight = 1f;
            return;
        }
    }
    public static int QuantizeFloat(float value)
    {
        // The exponent is the smallest e for which value * 2^e is at least 1. For 0.3, e is 2, 0.3
        // * 4 = 1.2, and the mantissa is round(0.2 * 2048) = 410, giving (2 << 11) | 410 = 4506.
        // Values needing an exponent above 31 clamp to 31 with a zero mantissa.
        int exponent = (int)Math.Ceiling(-Math.Log((double)value) / ScaledCoefficientCoder.Log2);
        if (exponent > ScaledCoefficientCoder.MaxExponent)
        {
            return ScaledCoefficientCoder.MaxExponent << 11;
        }
        return exponent << 11 | (int)((-value * (float)(-1 << exponent) - 1f) * 2048f + 0.5f);
    }
    private static float DequantizeFloat(int value)
    {
        // Reverses the packing: 4506 gives exponent 2 and mantissa 410, so the result is (1 +
        // 410/2048) / 4 ≈ 0.30005.
        return (-1f - (float)(value & ScaledCoefficientCoder.MantissaMask) / 2048f) / (float)(-1 << (value >> 11 & ScaledCoefficientCoder.MaxExponent));
    }
    public override int ComputeBitLength(int component)
    {
        // The mode is tested in the same order as in TransformCore: packed first, then the
        // sampleLayer check, then the threshold-based formula.
        QuadTreeNode root = this.__nd574be01ee6963670d143950(this.ccva, component);
        if (this.IsPackedBlock(this.ccva, component))
        {
            return this.GetPackedBitLength(root, component);
        }
        if (this.__n0eec9b50bbef0a955a894ecd(this.ccva, component))
        {
            return this.GetDerivedBitLength(root, this.ccva, component);
        }
        return this.GetExpoundedBitLength(root, this.ccva, component);
    }
    private int GetPackedBitLength(QuadTreeNode node, int component)
    {
        int max = 0;
        int guardBits = (int)this.guardBitMap.__nbb0ea13209bef0a251011bbb(this.ccva, component);
        if (!node.HasChildren)
        {
            // A leaf returns its qwm, and each inner node takes the maximum over its four
            // children, so the result covers the largest value anywhere in the tree.
            return guardBits - 1 + CodecHelpers.__naef2f433e7c8f62e684460c5(component) + node.nodeOrder;
        }
        max = this.GetPackedBitLength((QuadTreeNode)node.GetTopLeft(), component);
        int length = this.GetPackedBitLength((QuadTreeNode)node.__nae594481b3914acafb31cdeb(), component);
        if (length > max)
        {
            max = length;
        }
        length = this.GetPackedBitLength((QuadTreeNode)node.GetTopRight(), component);
        if (length > max)
        {
            max = length;
        }
        length = this.GetPackedBitLength((QuadTreeNode)node.GetBottomRight(), component);
        if (length > max)
        {
            max = length;
        }
        return max;
    }
    private int GetDerivedBitLength(QuadTreeNode node, int tile, int component)
    {
        int max = 0;
        int guardBits = (int)this.guardBitMap.__nbb0ea13209bef0a251011bbb(tile, component);
        if (!node.HasChildren)
        {
            float step = (float)this.stepSizeMap.__nbb0ea13209bef0a251011bbb(tile, component);
            return guardBits - 1 + (int)node.depth - (int)Math.Floor(Math.Log((double)step) / ScaledCoefficientCoder.Log2);
        }
        max = this.GetDerivedBitLength((QuadTreeNode)node.GetTopLeft(), tile, component);
        int length = this.GetDerivedBitLength((QuadTreeNode)node.__nae594481b3914acafb31cdeb(), tile, component);
        if (length > max)
        {
            max = length;
        }
        length = this.GetDerivedBitLength((QuadTreeNode)node.GetTopRight(), tile, component);
        if (length > max)
        {
            max = length;
        }
        length = this.GetDerivedBitLength((QuadTreeNode)node.GetBottomRight(), tile, component);
        if (length > max)
        {
            max = length;
        }
        return max;
    }
    private int GetExpoundedBitLength(QuadTreeNode node, int tile, int component)
    {
        int max = 0;
        int guardBits = (int)this.guardBitMap.__nbb0ea13209bef0a251011bbb(tile, component);
        if (!node.HasChildren)
        {
            float step = (float)this.stepSizeMap.__nbb0ea13209bef0a251011bbb(tile, component);
            return guardBits - 1 - (int)Math.Floor(Math.Log((double)(step / ((float)((CurveNode)node).threshold * (float)(1 << (int)node.nodeOrder)))) / ScaledCoefficientCoder.Log2);
        }
        max = this.GetExpoundedBitLength((QuadTreeNode)node.GetTopLeft(), tile, component);
        int length = this.GetExpoundedBitLength((QuadTreeNode)node.__nae594481b3914acafb31cdeb(), tile, component);
        if (length > max)
        {
            max = length;
        }
        length = this.GetExpoundedBitLength((QuadTreeNode)node.GetTopRight(), tile, component);
        if (length > max)
        {
            max = length;
        }
        length = this.GetExpoundedBitLength((QuadTreeNode)node.GetBottomRight(), tile, component);
        if (length > max)
        {
            max = length;
        }
        return max;
    }
}
