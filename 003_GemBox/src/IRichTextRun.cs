internal interface IRichTextRun : beo {
    RichTextValue GetContent();
    
    void SetContent(RichTextValue p0);
    
    int GetOffset();
    
    void SetOffset(int p0);
    
    int GetLength();
    
    void SetLength(int p0);
    
    int GetSize();
    
    void SetSize(int p0);
    
    int GetWeight();
    
    void SetWeight(int p0);
    
    short GetColorIndex();
    
    void SetColorIndex(short p0);
    
    short GetScript();
    
    void SetScript(short p0);
}
