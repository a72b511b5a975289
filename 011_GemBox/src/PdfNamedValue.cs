/*
 * Wraps a one-entry PDF dictionary whose value is a name, with an optional Name entry. The static
 * constructor registers a factory so that existing dictionaries can be wrapped as this type, and
 * Create builds a new one from a string.
 */
using System;
using System.Diagnostics;

internal sealed class PdfNamedValue : ContentSource {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfDictionaryKey nameKey = new PdfDictionaryKey(StringLookup.Get(-1326247791), PdfObjectTypeMask.Name, 0, ExtentSize.PDF_1_0, ResolutionMode.Optional, null);

    static PdfNamedValue() {
        // Registration runs once, when the type is first used, and lets the content-source
        // machinery wrap dictionaries without a public constructor.
        IContentSource2.RegisterFactory(SourceFactory.Create<PdfNamedValue>(new Func<PdfDictionary, PdfNamedValue>(dictionary => new PdfNamedValue(dictionary))));
    }

    private PdfNamedValue(PdfDictionary source) {
        this.source = source;
        // Sets the dictionary's back-reference to this wrapper, so the dictionary and the wrapper
        // stay paired.
        this.source.Owner = this;
    }

    internal override IContentSource2 Source => source;

    internal override PdfDictionary GetDocument() => source;

    #region static methods

    internal static PdfNamedValue Create(string value) {
        var result = new PdfNamedValue(PdfDictionary.Create(1));
        result.SetValue(value);
        return result;
    }
    #endregion

    #region instance properties

    public string GetKeyText() => source.Get(PdfDictionary.ValueKey).ToString();

    public void SetValue(string value) {
        // An empty string is rejected as well as null, and both cases raise ArgumentNullException.
        if (string.IsNullOrEmpty(value)) {
            throw new ArgumentNullException(StringLookup.Get(-1326440173), StringLookup.Get(-1326210737));
        }
        source.Set(PdfDictionary.ValueKey, PdfName.Create(value));
    }
    #endregion

    #region instance methods

    /// <summary>
    /// A null value is passed on to Set, not wrapped in a PdfName.
    /// </summary>
    public string Name { get => source.Get(nameKey)?.ToString(); set => source.Set(nameKey, value != null ? PdfName.Create(value) : null); }

    public override string ToString() {
        string str = GetKeyText();
        string temp = this.Name;
        if (!string.IsNullOrEmpty(temp)) {
            // Name is appended after a separator only when it is non-empty; otherwise only the
            // value text is returned.
            str += StringLookup.Get(-1325994364) + temp;
        }
        return str;
    }
    #endregion
}
