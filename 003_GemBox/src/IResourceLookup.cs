
internal interface IResourceLookup {
    System.Collections.Generic.IEnumerable<TextRun2> GetAll();
    
    TextRun2 Get(string name);
    
    bool TryGet(string name, out TextRun2 style);
    
    System.Collections.Generic.IEnumerable<TextRun2> GetAllForCulture(System.Globalization.CultureInfo culture);
    
    TextRun2 GetForCulture(string name, System.Globalization.CultureInfo culture);
    
    bool TryGetForCulture(string name, System.Globalization.CultureInfo culture, out TextRun2 style);
}
