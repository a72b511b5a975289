/*
 * The base for objects bound to one PdfDictionary, which AsDictionary and Source both return.
 * FromSource maps a dictionary back to its object through ccie. GetBinding creates one
 * DictionaryWrapper on first call and reuses it afterwards.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal abstract partial class PdfBaseObject : CidSystemInfoBase
{
    #region Private fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DictionaryWrapper? binding;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly AccessFlags[] optionalContentTypes = [AccessFlags.OCG, AccessFlags.OCMD];

    #endregion

    #region Constructors

    private protected PdfBaseObject(PdfDictionary dictionary)
    {
        // ccia is stored before the dictionary's cyty is pointed back at this object, which links
        // the two both ways.
        ccia = dictionary;
        ccia.cyty = this;
    }

    #endregion

    #region Instance properties

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool? cachedFlag = null!;

    #endregion

    #region Instance methods

    [return: NotNull]
    internal sealed override PdfDictionary AsDictionary() => ccia;

    internal sealed override DataSource2 Source => ccia;

    /// <summary>
    /// A null source gives null. Otherwise this returns ccie's result when ccie returns true, and
    /// null when it returns false.
    /// </summary>
    internal static PdfBaseObject? FromSource(PdfDictionary? source) => source is null ? null : ccie(source, out PdfBaseObject? result) ? result : null;
    internal DictionaryWrapper GetBinding() => binding ??= new(this);

    #endregion
}
