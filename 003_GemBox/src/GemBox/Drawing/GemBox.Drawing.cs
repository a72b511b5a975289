/*
 * Declares drawing enums for rendering intent, color space kind, fill rule, text direction, pen
 * caps and joins, style simulations, alignment and decoration. It also declares a color-conversion
 * context that supplies undercolor removal and black generation functions.
 */
namespace GemBox.Drawing {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.IO.Compression;

    internal enum ColorRenderingIntent : byte {

        // Fields.
        Perceptual,
        RelativeColorimetric,
        Saturation,
        AbsoluteColorimetric,
    }

    internal enum ColorSpaceType {

        // Fields.
        Gray,
        Indexed,
        Rgb,
        Cmyk,
        LinearGradient,
    }

    internal enum FillRule {

        // Fields.
        EvenOdd,
        Nonzero,
    }

    internal enum FlowDirection {

        // Fields.
        LeftToRight,
        RightToLeft,
    }

    internal interface IColorConvertContext {

        // Public properties.
        Func<double, double> UndercolorRemoval {
            // Each function maps one double to another; in RGB-to-CMYK conversion these act as the
            // undercolor removal and black generation transfer functions.
            get;
        }
        Func<double, double> BlackGeneration {
            get;
        }
    }

    internal enum PenLineCap {

        // Fields.
        Flat,
        Round,
        Square,
    }

    internal enum PenLineJoin {

        // Fields.
        Miter,
        Round,
        Bevel,
    }

    [Flags]
    internal enum StyleSimulations {

        // Fields.
        None = 0x00000000,
        BoldSimulation = 0x00000001,
        ItalicSimulation = 0x00000002,
        /// <summary>
        /// BoldItalicSimulation is the bitwise OR of the two flags, value 3, so a test for either
        /// single flag succeeds on it.
        /// </summary>
        BoldItalicSimulation = BoldSimulation | ItalicSimulation,
    }

    internal enum TextAlignment {

        // Fields.
        Left,
        Right,
        Center,
        Justify,
    }

    internal enum TextDecorationStyle {

        // Fields.
        Single,
        Double,
        Wavy,
        WavyDouble,
    }
}
