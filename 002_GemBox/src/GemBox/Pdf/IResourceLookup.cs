namespace GemBox.Pdf {

internal interface IResourceLookup {
    System.Collections.Generic.IEnumerable<FormattedText2> GetAll();
    FormattedText2 Get(string name);
    bool TryGet(string name, out FormattedText2 value);
    System.Collections.Generic.IEnumerable<FormattedText2> GetAll(System.Globalization.CultureInfo culture);
    FormattedText2 Get(string name, System.Globalization.CultureInfo culture);
    bool TryGet(string name, System.Globalization.CultureInfo culture, out FormattedText2 value);
}

} // root.GemBox.Pdf
