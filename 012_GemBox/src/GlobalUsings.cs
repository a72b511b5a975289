// Namespaces the files in the global namespace use without a using directive, and the served ImageSharp 2.1.13
// enums that the managed engine's files use, each imported alone (ImageSharp's Png namespace also holds a
// PngDecoder and a PngEncoder, names this part declares).
global using GemBox.Imaging;
global using ExifDataType = SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifDataType;
global using PixelResolutionUnit = SixLabors.ImageSharp.Metadata.PixelResolutionUnit;
global using PixelConversionModifiers = SixLabors.ImageSharp.PixelFormats.PixelConversionModifiers;
global using PngBitDepth = SixLabors.ImageSharp.Formats.Png.PngBitDepth;
global using PbmColorType = SixLabors.ImageSharp.Formats.Pbm.PbmColorType;
