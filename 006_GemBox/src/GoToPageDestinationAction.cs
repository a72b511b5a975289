/*
 * Wraps a PDF action dictionary whose action type is GoToPageView and exposes its destination
 * entry, read and written through destinationKey with inheritance, in two forms: a Destination
 * object or a named-destination string. Both properties share that one entry, and the object type
 * stored there decides which getter returns a value. Create builds a fresh dictionary and sets the
 * action type. InstanceFactory wraps an existing dictionary without changing it.
 * SetPageDestination assembles an explicit destination and stores it through the Destination
 * setter.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal sealed class GoToPageDestinationAction : PdfObjectWrapper
{
    #region Constructors

    private GoToPageDestinationAction(PdfDictionary dictionary) : base(dictionary) { }

    #endregion

    #region Static methods

    /// <summary>
    /// Order matters: the wrapper is first built over the dictionary from CreateDefaultOwner, and
    /// only then is the type entry written through the override below, so the returned action
    /// already carries GoToPageView.
    /// </summary>
    internal static GoToPageDestinationAction Create()
    {
        GoToPageDestinationAction action = new(CreateDefaultOwner());
        action.__n261a26a857acbe9fc60148c4();
        return action;
    }

    #endregion

    #region Instance methods

    internal override void __n261a26a857acbe9fc60148c4() => SetNameEntry(ActionType.GoToPageView);

    #region Public

    [return: NotNull]   
    public override ActionType CreateEntry() => ActionType.GoToPageView;

    public Destination? Destination
    {
        get
        {
            Operand value = bnpm.GetInheritableValue(destinationKey);

            // A Name or String is handed to Destination.bhdm together with bnpm.czfk?.cyty as a
            // PdfDocument2, which is null when that chain is null or holds another type. An Array
            // goes to Destination.bhdn, and every other object type gives null.
            return value.GetObjectType() switch
            {
                PdfObjectType.Name or PdfObjectType.String => Destination.bhdm(value, bnpm.czfk?.cyty as PdfDocument2),
                PdfObjectType.Array => Destination.bhdn((PdfArray) value),
                _ => null
            };
        }

        [param: DisallowNull]
        set
        {
            PdfDictionary dictionary = bnpm;
            PdfKeyDescriptor key = destinationKey;

            // A null value throws before anything is written, so this setter can never clear the
            // entry. What gets stored is value.bhdj.cpuf(true), not the Destination instance
            // itself.
            if (value == null)
                throw new ArgumentNullException(ResourceStrings.GetString(-1865088040));

            dictionary.SetInheritableValue(key, value.bhdj.cpuf(true));
        }
    }

    public string? NamedDestination
    {
        get
        {
            Operand value = bnpm.GetInheritableValue(destinationKey);

            // A Name gives its ToString text, and a String is decoded as UTF-16. An explicit
            // destination array gives null, so this property and Destination are never both
            // non-null for one stored value.
            return value.GetObjectType() switch
            {
                PdfObjectType.Name => value.ToString(),
                PdfObjectType.String => ((ByteSequence) (object) value).ToEncodedString(ByteReaderFactory.GetUtf16()),
                _ => null
            };
        }

        [param: DisallowNull]
        set
        {
            PdfDictionary dictionary = bnpm;
            PdfKeyDescriptor key = destinationKey;

            if (value == null)
                throw new ArgumentNullException(ResourceStrings.GetString(-1865088051));

            // Writes a literal string encoded as UTF-16 under the same key, replacing any explicit
            // destination array held there.
            dictionary.SetInheritableValue(key, ByteSequence.ParseWithEncoding(value, (EncodingKind2) ByteReaderFactory.GetUtf16(), StringEncodingKind.Literal));
        }
    }

    #endregion

    internal Operand? GetDestinationArray()
    {
        Operand value = bnpm.GetInheritableValue(destinationKey);
        PdfObjectType type = value.GetObjectType();
        // Returns the raw operand only for the Name and String types, and null for every other
        // type.
        return type == PdfObjectType.Name || type == PdfObjectType.String ? value : null;
    }

    /// <summary>
    /// The destination is completed first, with cyrt set to the page and the zoom and coordinates
    /// passed to bhef, and only then assigned through the Destination setter. The same instance is
    /// then returned to the caller.
    /// </summary>
    public Destination SetPageDestination(PdfPage page, Zoom zoom, double?[] coordinates)
    {
        Destination destination = Destination.bhdk();
        destination.cyrt = page;
        destination.bhef(zoom, coordinates);
        Destination = destination;
        return destination;
    }

    #region Serializable

    [Serializable]
    private sealed class InstanceFactory
    {
        public static readonly InstanceFactory Instance = new();

        public InstanceFactory() { }

        /// <summary>
        /// Unlike Create, this uses the existing dictionary as it stands and does not write the
        /// action type.
        /// </summary>
        internal GoToPageDestinationAction CreateInstance(PdfDictionary dictionary) => new GoToPageDestinationAction(dictionary);
    }

    #endregion

    #endregion

    #region Static constructor

    /// <summary>
    /// One descriptor shared by all accessors here, marked Required at PDF 1.0. Static field
    /// initializers run before the static constructor body, so it is ready for any instance.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor destinationKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223779), PdfObjectType2.O, 426, PdfVersion.PDF_1_0, PdfRequirement.Required);

    /// <summary>
    /// Runs once, before the type is first used, and passes
    /// InstanceFactory.Instance.CreateInstance, wrapped by TypeFactory.axri, to DataSource2.bnmd.
    /// </summary>
    static GoToPageDestinationAction() => DataSource2.bnmd(TypeFactory.axri(InstanceFactory.Instance.CreateInstance));

    #endregion
}
