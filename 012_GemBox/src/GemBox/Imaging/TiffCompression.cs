/*
 * Public TIFF compression choice; Default (0) is distinct from None (1).
 */
namespace GemBox.Imaging;

public enum TiffCompression
{
    Default = 0,
    None = 1,
    CcittGroup3Fax = 2,
    CcittGroup4Fax = 3,
    Lzw = 4,
    Rle = 5,
    Zip = 6,
}
