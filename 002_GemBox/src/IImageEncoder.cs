internal interface IImageEncoder {
    System.Nullable<BitsPerPixel> GetVersion();
    bool IsValid();
    AffineMatrix GetSignatureInfo();
}
