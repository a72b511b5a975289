/*
 * Wraps a PDF action dictionary in a typed object and chains actions through the dictionary's Next
 * entry. FromDictionary reuses the wrapper already attached to a dictionary. Otherwise it reads
 * the S entry and has the dictionary create and attach the matching subclass, with
 * PdfUnknownAction for any type it does not list. Each subclass constructor hands its dictionary
 * to the base constructor, which attaches the wrapper. Subclasses build fresh dictionaries with
 * CreateDictionary and record their type with SetActionType.
 */
using System.Diagnostics;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Actions;

internal abstract class PdfAction : PdfObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected readonly PdfDictionary dictionary;

    public abstract PdfActionType ActionType { get; }

    internal sealed override PdfBasicCollection Source => dictionary;
    internal sealed override PdfDictionary Dictionary => dictionary;

    /// <summary>
    /// Returns null for a null dictionary. The constructor attaches each wrapper, so a second call
    /// for the same dictionary returns the existing instance.
    /// </summary>
    internal static PdfAction? FromDictionary(PdfDictionary? dictionary)
    {
        if (dictionary == null)
            return null;
        else if (dictionary.AttachedObject != null)
            return (PdfAction)dictionary.AttachedObject;

        // The type read from the S entry selects the subclass to create, and any type not listed
        // here is wrapped as PdfUnknownAction.
        return GetActionType(dictionary) switch
        {
            PdfActionType.GoToPageView => dictionary.GetOrCreateAttachedObject<PdfGoToPageViewAction>(),
            PdfActionType.OpenFile => dictionary.GetOrCreateAttachedObject<PdfOpenFileAction>(),
            PdfActionType.OpenWebLink => dictionary.GetOrCreateAttachedObject<PdfOpenWebLinkAction>(),
            PdfActionType.SubmitForm => dictionary.GetOrCreateAttachedObject<PdfSubmitFormAction>(),
            PdfActionType.ResetForm => dictionary.GetOrCreateAttachedObject<PdfResetFormAction>(),
            PdfActionType.ImportFormData => dictionary.GetOrCreateAttachedObject<PdfImportFormDataAction>(),
            PdfActionType.RunJavaScript => dictionary.GetOrCreateAttachedObject<PdfRunJavaScriptAction>(),
            _ => dictionary.GetOrCreateAttachedObject<PdfUnknownAction>(),
        };
    }

    private protected static PdfDictionary CreateDictionary()
    {
        var dictionary = PdfDictionary.Create(3);
        // Create indirect object without document.
        PdfIndirectObject.Create(dictionary);
        return dictionary;
    }

    private protected PdfAction(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        // Attaching the wrapper here is what lets FromDictionary return this same object on later
        // calls for this dictionary.
        this.dictionary.AttachedObject = this;
    }

    private protected void SetActionType(PdfActionType value)
    {
        dictionary[SEntryInfo] = PdfEnum.GetName(value);
    }

    private protected static PdfActionType GetActionType(PdfDictionary dictionary)
    {
        // A missing S entry is cast to a null name, and GetValueOrDefault turns an unresolved
        // result into the enum's default value.
        return PdfEnum.GetEnum<PdfActionType>((PdfName?)dictionary[SEntryInfo]).GetValueOrDefault();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo SEntryInfo = new("S", PdfValueTypes.Name, 422, PdfVersion.PDF_1_0, PdfValueOptions.Required);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo NextEntryInfo = new("Next", PdfValueTypes.Array | PdfValueTypes.Dictionary, 422, PdfVersion.PDF_1_2);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfAction? NextAction
    {
        // Only a dictionary-valued Next is followed. An array value, which the entry info also
        // allows, reads as null here.
        get => dictionary[NextEntryInfo] is PdfDictionary nextActionDictionary ? FromDictionary(nextActionDictionary) : null;
        // Assigning null clears the Next entry. Otherwise the next action's own dictionary is
        // stored, so both actions share it.
        set => dictionary[NextEntryInfo] = value?.Dictionary.AsSettable(false);
    }
}
