
internal interface ImageSource {
    object DataKey {
        get;
    }
    
    ImageCodec GetSource();
    
    System.IO.Stream OpenStream();
    
    double GetWidth();
    
    double GetHeight();
    
    double GetScale();
}
