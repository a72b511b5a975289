/*
 * Base for objects that expose a PDF dictionary through typed members. The constructor binds the
 * wrapper to its dictionary and stores itself in the dictionary's cyty field. The type and parent
 * entries are read and written through the two static key descriptors.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal abstract partial class PdfObjectWrapper : CidSystemInfoBase
{
    public abstract ActionType CreateEntry();

    private protected PdfObjectWrapper(PdfDictionary dictionary)
    {
        bnpm = dictionary;
        bnpm.cyty = this;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor typeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222272), PdfObjectType2.Name, 422, PdfVersion.PDF_1_0, PdfRequirement.Required, (PdfRequirement?)null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor parentKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865085748), PdfObjectType2.Parent, 422, PdfVersion.PDF_1_2, PdfRequirement.Optional, (PdfRequirement?)null);

    internal override sealed DataSource2 Source => bnpm;

    internal override sealed PdfDictionary GetSourceOwner() => bnpm;

    private protected static PdfDictionary CreateDefaultOwner()
    {
        // The new three-slot dictionary goes through IndirectObject.Create before it is returned.
        var dictionary = PdfDictionary.Create(3);
        IndirectObject.Create(dictionary);
        return dictionary;
    }

    private protected void SetNameEntry(ActionType type)
    {
        bnpm.SetInheritableValue(typeKey, EnumConverter.aqzf(type));
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfObjectWrapper Parent
    {
        get
        {
            // Anything under the parent key that is not a PdfDictionary reads as null; a
            // dictionary is wrapped by bnpn.
            var parentDictionary = bnpm.GetInheritableValue(parentKey) as PdfDictionary; return parentDictionary == null ? null : bnpn(parentDictionary);
        }
        set
        {
            // Null is stored as null; otherwise the parent's own dictionary is stored after
            // cpuf(false).
            bnpm.SetInheritableValue(parentKey, value != null ? value.GetSourceOwner().cpuf(false) : null);
        }
    }
}
