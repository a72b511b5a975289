
internal interface FormatDetector {
    int GetCount();
    
    IStringList Decode(System.ReadOnlySpan<byte> p0);
}
