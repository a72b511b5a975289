/*
 * Converts one pixel of luma, blue-difference and red-difference bytes into an opaque RGB color.
 * The constructor turns the six reference black/white values into three linear channel scales and
 * the three weights into a conversion matrix. Convert scales each input byte and passes the three
 * results through that matrix, which rounds and clamps every channel to a byte. Null inputs fall
 * back to reference values 0/255, 128/255, 128/255 and to weights 0.299, 0.587 and 0.114.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ColorSpaceConverter {
    readonly ChannelScale lumaScale;
    readonly ChannelScale blueDifferenceScale;
    readonly ChannelScale redDifferenceScale;
    readonly ChromaticityMatrix matrix;

    /// <summary>
    /// Pairs in referenceBlackWhite are read as black then white, for luma, blue difference and red
    /// difference in that order. The coefficients are the red, green and blue weights. A length
    /// other than 6 or 3 is passed to DecoderErrors.ThrowInvalidData.
    /// </summary>
    public ColorSpaceConverter(ObjectId[] referenceBlackWhite, ObjectId[] coefficients) {
        if (referenceBlackWhite == null)
            referenceBlackWhite = DefaultReferenceBlackWhite;
        if (coefficients == null)
            coefficients = DefaultCoefficients;

        if (referenceBlackWhite.Length != 6)
            DecoderErrors.ThrowInvalidData(ResourceStrings.ResolveString(1898403274));
        if (coefficients.Length != 3)
            DecoderErrors.ThrowInvalidData(ResourceStrings.ResolveString(1898400270));

        lumaScale = new ChannelScale(referenceBlackWhite[0], referenceBlackWhite[1], 255);
        // The difference channels get a range of 127 instead of 255. With the default pair 128/255
        // the scale is 127/127 = 1 and the offset is 128, so byte 200 becomes 72 and byte 128
        // becomes 0.
        blueDifferenceScale = new ChannelScale(referenceBlackWhite[2], referenceBlackWhite[3], 127);
        redDifferenceScale = new ChannelScale(referenceBlackWhite[4], referenceBlackWhite[5], 127);
        matrix = new ChromaticityMatrix(coefficients[0], coefficients[1], coefficients[2]);
    }

    static readonly ObjectId[] DefaultCoefficients = [new(299u, 1000u), new(587u, 1000u), new(114u, 1000u)];
    static readonly ObjectId[] DefaultReferenceBlackWhite = [new(0u, 1u), new(255u, 1u), new(128u, 1u), new(255u, 1u), new(128u, 1u), new(255u, 1u)];

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ColorData Convert(byte luma, byte blueDifference, byte redDifference) {
        float lumaValue = lumaScale.Apply(luma);
        float blueValue = blueDifferenceScale.Apply(blueDifference);
        float redValue = redDifferenceScale.Apply(redDifference);
        return matrix.ToRgb(lumaValue, blueValue, redValue);
    }

    /// <summary>
    /// MathF.Round rounds halves to even and the result is then clamped, so 255.6 becomes 255 and
    /// -3.2 becomes 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static byte ToByte(float value) => (byte) AbsDifferenceSums.Clamp((int) MathF.Round(value), 0, 255);

    readonly struct ChromaticityMatrix {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly float redFromRedDifference;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly float blueFromBlueDifference;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly float greenFromLuma;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly float greenFromRedDifference;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly float greenFromBlueDifference;

        /// <summary>
        /// With the default weights (red 0.299, green 0.587, blue 0.114), red is 1.402 times the
        /// red difference and blue is 1.772 times the blue difference, each added to luma. Green is
        /// luma minus about 0.714 times the red difference and about 0.344 times the blue
        /// difference.
        /// </summary>
        public ChromaticityMatrix(ObjectId red, ObjectId green, ObjectId blue) {
            redFromRedDifference = 2f - 2f * red.ToSingle();
            blueFromBlueDifference = 2f - 2f * blue.ToSingle();
            greenFromLuma = (1f - blue.ToSingle() - red.ToSingle()) / green.ToSingle();
            greenFromRedDifference = 2f * red.ToSingle() * (red.ToSingle() - 1f) / green.ToSingle();
            greenFromBlueDifference = 2f * blue.ToSingle() * (blue.ToSingle() - 1f) / green.ToSingle();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ColorData ToRgb(float luma, float blueDifference, float redDifference) => new() {
            R = ToByte(redDifference * redFromRedDifference + luma),
            G = ToByte(greenFromLuma * luma + greenFromRedDifference * redDifference + greenFromBlueDifference * blueDifference),
            B = ToByte(blueDifference * blueFromBlueDifference + luma),
            A = 255
        };
    }

    readonly struct ChannelScale {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly float scale;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly float offset;

        /// <summary>
        /// Apply computes (value - black) * range / (white - black). Because the offset is stored
        /// as scale * black, each call costs one multiply and one subtract.
        /// </summary>
        public ChannelScale(ObjectId black, ObjectId white, int range) {
            float blackValue = black.ToSingle();
            float whiteValue = white.ToSingle();
            scale = range / (whiteValue - blackValue);
            offset = scale * blackValue;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public float Apply(float value) => value * scale - offset;
    }
}
