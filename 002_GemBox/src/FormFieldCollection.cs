/*
 * Keeps the list of form fields stored in a PDF array, belonging either to a parent field or to an
 * interactive form, and lets each field belong to at most one collection. Adding first runs
 * OnValidating2, which rejects items that already have a state, then OnAdding, which sets the
 * state to this collection. OnRemoving clears that state again, and OnEmptied detaches the owner
 * once the list is empty. CanContain, IndexOfItem2 and ContainsItem use the state as an ownership
 * test.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Pdf;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

internal sealed partial class FormFieldCollection : PdfOptionalCollection<IOperationState>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IFieldContainer container;

    internal FormFieldCollection(
        IFieldContainer form, AnnotationHost host)
        : base(host, ElementInfo) =>
        container = form;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static readonly ArrayElementInfo ElementInfo =
        new ArrayElementInfo(
            PdfObjectType2.Dictionary, 440, PdfRequirement.ProtectFromRemoval | PdfRequirement.Required,
            default(PdfRequirement?));

    internal PdfFormField GetFormDictionary() => container.__n6bf525d1e9ae5c4c2a56a94e();

    /// <summary>
    /// Falls back to the parent field's field list when the container has no form; returns null if
    /// neither link resolves.
    /// </summary>
    internal PdfInteractiveForm GetInteractiveForm()
    {
        var form = container.__n70f6820b834b1deb2a054883();
        if (form == null)
        {
            var field = container.__n6bf525d1e9ae5c4c2a56a94e();
            if (field == null) return null;

            var fields = field.ResolveFieldList();
            if (fields == null) return null;

            form = fields.GetInteractiveForm();
        }

        return form;
    }

    [IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IOperationState this[string
            fullyQualifiedName] {
        get
        {
            // A linear scan with ordinal, case-sensitive string comparison; the first match wins
            // and a miss returns null.
            foreach (var field in this)
                if (field.GetKey() == fullyQualifiedName)
                    return field;

            return null;
        }
    }

    private protected override IOperationState CreateItem(PdfBasicObject
            item)
    {
        var arrayItem = item as PdfDictionary;
        // Array entries that are not dictionaries yield no item.
        if (arrayItem == null) return null;

        return akdd(arrayItem);
    }

    private protected override PdfBasicObject GetObject(IOperationState
            item)
    {
        return item.GetDictionary();
    }

    private protected override bool CanContain(IOperationState item)
    {
        return item?.GetState() == this && base.CanContain(item);
    }

    private protected override int IndexOfItem2(IOperationState item)
    {
        return GetFormDictionary() != null && item?.GetState() != this ? -1 : base.IndexOfItem2(item);
    }

    private protected override bool ContainsItem(IOperationState item)
    {
        // && binds tighter than ||. With a parent field, ownership by this collection is enough;
        // otherwise the base check decides.
        return GetFormDictionary() != null && item?.GetState() == this || base.ContainsItem(item);
    }

    private protected override void OnValidating2(int index, IOperationState item, bool sync)
    {
        Guard.ThrowIfNull(item, ResourceStrings.ResolveString(1898152431));

        if (item.GetState() != null) throw new InvalidOperationException(MessageFormatter.FormatBounds(ResourceStrings.ResolveString(1898149336), ResourceStrings.ResolveString(1898149318)));
    }

    private protected override void OnAdding(IOperationState item)
    {
        item.SetState(this);
    }

    private protected override void OnRemoving(IOperationState item)
    {
        // Runs before the state is cleared, so the field, cast to PdfField, calls
        // InheritInheritableEntries while it is still attached.
        if (item.__n4dcd70000d5d41acad5f9db2()) ((PdfField)item).InheritInheritableEntries();
        item.SetState(null);
    }

    private protected override void OnEmptied()
    {
        // An empty list removes the parent field from its own field list; for a form, the
        // container receives null instead.
        if (container.__n6bf525d1e9ae5c4c2a56a94e() != null)
            container.__n6bf525d1e9ae5c4c2a56a94e().ResolveFieldList()?.Remove(container.__n6bf525d1e9ae5c4c2a56a94e());
        else if (container.__n70f6820b834b1deb2a054883() != null) container.__n70f6820b834b1deb2a054883().Container.__necf8a0971ae1b4887eb176a8(null);
    }
}
