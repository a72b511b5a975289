
internal interface IFormatSource {
    System.Nullable<BitDepth2> GetKey();
    
    CompressionMode GetFormat();
}
