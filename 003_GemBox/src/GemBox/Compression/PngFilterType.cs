namespace GemBox.Compression {
    using System.IO.Compression;
    using System.Runtime.CompilerServices;

    // Summary:
    //     Specifies the filter method that is used to precondition the compression process.
    internal enum PngFilterType : byte {
        // Summary:
        //     No filtering.
        None,
        // Summary:
        //     Applies a filter that calculates the difference between a byte and the corresponding
        //     byte of the previous pixel.
        Sub,
        //
        // Summary:
        //     Applies a filter that calculates the difference between a byte and the corresponding
        //     byte of the pixel above it.
        Up,
        //
        // Summary:
        //     Applies a filter that calculates the difference between the byte and the average
        //     of the corresponding bytes of the previous pixel and the pixel above it.
        Average,
        //
        // Summary:
        //     Applies a filter that calculates the difference between the byte and the result
        //     of the Paeth predictor method.
        Paeth
    }
}
