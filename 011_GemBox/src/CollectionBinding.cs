/*
 * Exposes a named array behind IGeometryHolder, either as an entry in a dictionary reached from a
 * target object or as a fixed array held directly. Reads look the dictionary up without creating
 * it, while writes create it through PdfObjectHelper when it is absent. Clearing with null never
 * creates the dictionary. For names whose upper-bound flags include Required, clearing empties the
 * stored array instead of replacing the entry.
 */
using System;
internal abstract class CollectionBinding : IGeometryHolder
{
    private sealed class TargetCollectionBinding : CollectionBinding
    {
        private readonly ObjectBase target;

        public TargetCollectionBinding(ObjectBase target, VersionedName name)
            : base(name)
        {
            this.target = target;
        }

        protected override ObjectBase GetTarget()
        {
            return target;
        }
    }

    private sealed class FixedCollectionBinding : IGeometryHolder
    {
        private readonly PdfArray geometry;

        public FixedCollectionBinding(PdfArray geometry)
        {
            this.geometry = geometry;
        }

        public PdfArray GetGeometry()
        {
            return geometry;
        }

        public void SetGeometry(PdfArray value)
        {
            if (value == null)
            {
                // A fixed array can only be emptied in place; any non-null replacement throws
                // NotSupportedException.
                geometry.Clear();
                return;
            }
            throw new NotSupportedException();
        }
    }

    private readonly VersionedName name;

    protected abstract ObjectBase GetTarget();

    protected CollectionBinding(VersionedName name)
    {
        this.name = name;
    }

    public static IGeometryHolder Create(ObjectBase target, VersionedName name)
    {
        return new TargetCollectionBinding(target, name);
    }

    public static IGeometryHolder Create(PdfArray geometry)
    {
        return new FixedCollectionBinding(geometry);
    }

    protected virtual PdfDictionary FindSource()
    {
        return GetTarget().__n134d211ec1f5141df25a11ca();
    }

    protected virtual PdfDictionary GetSourceOrDefault()
    {
        PdfDictionary source = FindSource();
        if (source == null)
        {
            source = PdfObjectHelper.aome(GetTarget());
        }
        return source;
    }

    public PdfArray GetGeometry()
    {
        // The entry is cast to PdfArray, so an entry of another type throws InvalidCastException.
        // When there is no dictionary, the result is null.
        return (PdfArray)(object)FindSource()?.biky(name);
    }

    public void SetGeometry(PdfArray value)
    {
        if (value == null)
        {
            if (FindSource() == null)
            {
                return;
            }
            if ((name.GetUpperBound() & ReferenceFlags.Required) != 0)
            {
                GetGeometry()?.Clear();
                return;
            }
        }
        // This line is reached for any non-null value, and for null when the name is not flagged
        // Required.
        GetSourceOrDefault().bikz(name, value);
    }
}
