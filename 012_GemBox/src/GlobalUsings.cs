// Namespaces the files in the global namespace use without a using directive, and the served ImageSharp 2.1.13
// enums that the managed engine's files name otherwise (same members, same meaning).
global using GemBox.Imaging;
global using DataType = SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifDataType;
global using DpiUnit = SixLabors.ImageSharp.Metadata.PixelResolutionUnit;
global using ConversionOptions = SixLabors.ImageSharp.PixelFormats.PixelConversionModifiers;
global using BoundsInfo = SixLabors.ImageSharp.Formats.Png.PngBitDepth;
global using LayoutSpacing = SixLabors.ImageSharp.Formats.Pbm.PbmColorType;
