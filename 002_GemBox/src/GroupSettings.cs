/*
 * Wraps a PDF dictionary as GroupSettings and registers a factory so collections can create this
 * wrapper when they meet such a dictionary.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal partial class GroupSettings : PdfObject {
    static GroupSettings () {
        PdfBasicCollection.RegisterFactory (PdfObjectFactory.ForDictionary<GroupSettings> (dict => {
            return new GroupSettings (dict);
        }));
    }

    private protected GroupSettings (PdfDictionary dict) {
        dictionary = dict;
        // Links the dictionary back to its wrapper through State.
        dictionary.State = this;
    }

    internal sealed override PdfBasicCollection Source => dictionary;

    [SpecialName]
    internal sealed override PdfDictionary GetDictionary () {
        return dictionary;
    }
}
