/// <summary>
/// Writes form data for one AcroForm field to an output stream, with Create choosing the concrete
/// writer from the requested format. TryGetField chooses which field snapshot a binding item stands
/// for, and ShouldWrite filters out kinds that are never written. Subclasses do their output in the
/// abstract method, using the field and stream captured at construction.
/// </summary>
abstract internal class FormDataWriter {
    protected readonly AcroFormField source;

    protected readonly System.IO.Stream output;

    abstract public void __ndedc25c5681b5216d27157b1();

    internal FormDataWriter(
        AcroFormField field,
        System.IO.Stream stream) {
        source = field;
        output = stream;
    }

    static internal FormDataWriter Create(
        AcroFormField field,
        System.IO.Stream stream,
        jci format) {
        switch (format) {
        case jci.FDF: {
            return new eaw(field, stream);
        }
        case jci.XFDF: {
            return new FormXmlWriter(field, stream);
        }
        default: {
            // Any format other than FDF or XFDF is refused with an ArgumentException rather than a
            // null writer.
            throw new System.ArgumentException(
                StringTable.bvwc(-1061104483),
                StringTable.bvwc(-1061104429)
            );
        }
        }
    }

    static internal bool TryGetField(
        IBindingSource item,
        out FieldSnapshot field) {
        // An item whose IsEnabled returns true is treated as the field itself; it must then be a
        // FieldSnapshot, or the cast throws.
        if (item.IsEnabled()) {
            field = (FieldSnapshot)item;
            return ShouldWrite((FieldSnapshot)item);
        }

        ParentGroup group = (ParentGroup)item;
        // A group stands in for its first child only when it qualifies as mergeable; every other
        // group yields a null field and false.
        if (IsMergeableGroup(group)) {
            field = (FieldSnapshot)group.bjpg()[0];
            return ShouldWrite((FieldSnapshot)group.bjpg()[0]);
        }

        field = null;
        return false;
    }

    static private bool IsMergeableGroup(
        ParentGroup group) {
        OwnedItemCollection2 children = group.bjpg();
        // A group needs at least two children: a lone child or an empty group is never merged.
        if (children.Count < 2) {
            return false;
        }

        using (EnumerableView<IBindingSource>.ShapeNodeEnumerator enumerator = children.bcng()) {
            while (enumerator.MoveNext()) {
                IBindingSource child = enumerator.Current;
                if (!child.IsEnabled()) {
                    return false;
                }

                // Any child with a non-empty key, or any child whose IsEnabled is false, stops the
                // merge at once.
                if (!string.IsNullOrEmpty(child.GetKey())) {
                    return false;
                }
            }
        }

        return true;
    }

    static private bool ShouldWrite(
        FieldSnapshot field) {
        // Ui and Check kinds are never written; Circle, Cross and Diamond are written only while
        // cfnp is null; every other kind is written.
        switch (field.__na37158945a09ce9fc6f37356()) {
        case ControlKind.Ui: {
            return false;
        }
        case ControlKind.Check: {
            return false;
        }
        case ControlKind.Circle: {
            return field.cfnp == null;
        }
        case ControlKind.Cross: {
            return field.cfnp == null;
        }
        case ControlKind.Diamond: {
            return field.cfnp == null;
        }
        default: {
            return true;
        }
        }
    }
}
