/*
 * Action that targets a destination stored in the required D entry, either as an explicit
 * destination array or as a name or string. Destination converts either form into a
 * PdfDestination. For the name and string forms it passes along the document attached to the
 * dictionary's root, if there is one. DestinationName and DestinationNameObject expose only the
 * name or string form. Create builds a new dictionary with the action type set, and the static
 * constructor registers a factory that wraps existing dictionaries.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Actions;

internal sealed class PdfGoToPageViewAction : PdfAction
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo DEntryInfo = new("D", PdfValueTypes.Name | PdfValueTypes.String | PdfValueTypes.Array, 426, PdfVersion.PDF_1_0, PdfValueOptions.Required);

    internal static PdfGoToPageViewAction Create()
    {
        var action = new PdfGoToPageViewAction(CreateDictionary());
        action.Initialize();
        return action;
    }

    /// <summary>
    /// Registering this factory is what lets the base FromDictionary obtain this type when it asks
    /// a dictionary for its attached object.
    /// </summary>
    static PdfGoToPageViewAction()
    {
        PdfBasicCollection.RegisterAttachedObjectFactory(
            PdfObjectFactory.FromDictionary(static dictionary => new PdfGoToPageViewAction(dictionary)));
    }

    private PdfGoToPageViewAction(PdfDictionary dictionary) : base(dictionary)
    {
    }

    internal override void Initialize() => SetActionType(PdfActionType.GoToPageView);

    public override PdfActionType ActionType => PdfActionType.GoToPageView;

    public PdfDestination? Destination
    {
        get
        {
            var destinationObject = dictionary[DEntryInfo];

            // Any other D type yields null.
            switch (destinationObject!.ObjectType)
            {
                case PdfBasicObjectType.Name:
                case PdfBasicObjectType.String:
                    return PdfDestination.FromNameOrString(destinationObject, (PdfDocument?)dictionary.Root?.AttachedObject);
                case PdfBasicObjectType.Array:
                    return PdfDestination.FromArray((PdfArray)destinationObject);

                default:
                    return null;
            }
        }
        [param: System.Diagnostics.CodeAnalysis.DisallowNull]
        set => dictionary[DEntryInfo] = (value ?? throw new ArgumentNullException(nameof(value))).array.AsSettable(true);
    }

    public string? DestinationName
    {
        get
        {
            var destinationObject = dictionary[DEntryInfo];

            // A name returns its ToString text and a string is decoded byte by byte. An array
            // destination gives null.
            return destinationObject!.ObjectType switch
            {
                PdfBasicObjectType.Name => destinationObject.ToString(),
                PdfBasicObjectType.String => ((PdfString)destinationObject).ToString(PdfEncoding.Byte),
                _ => null,
            };
        }
        [param: System.Diagnostics.CodeAnalysis.DisallowNull]
        set => dictionary[DEntryInfo] = PdfString.Create((value ?? throw new ArgumentNullException(nameof(value))), PdfEncoding.Byte, PdfStringForm.Literal);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfBasicObject? DestinationNameObject
    {
        get
        {
            var destinationObject = dictionary[DEntryInfo];

            switch (destinationObject!.ObjectType)
            {
                case PdfBasicObjectType.Name:
                case PdfBasicObjectType.String:
                    return destinationObject;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Builds a destination for the page and view, then stores it through Destination, replacing
    /// any named destination.
    /// </summary>
    public PdfDestination SetDestination(PdfPage page, PdfDestinationViewType viewType, params double?[] parameters)
    {
        var destination = PdfDestination.Create();
        destination.Page = page;
        destination.SetView(viewType, parameters);
        Destination = destination;
        return destination;
    }
}
