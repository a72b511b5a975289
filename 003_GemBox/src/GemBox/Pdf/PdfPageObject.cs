/*
 * Wraps a page-tree dictionary, either a Pages node or a Page leaf, as a typed object and exposes
 * its resources, page boxes and rotation. Reads go through GetInheritableValue, which walks the
 * Parent chain upward, so a node reports the values it effectively inherits. Writes always land in
 * the node's own dictionary. GetBox picks a boundary box from the document's viewer preferences
 * and clips it to the MediaBox. SetInheritedValues copies inherited entries into the node itself,
 * so it keeps its appearance once it is cut from its parent.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
    internal abstract partial class PdfPageObject : PdfObject
    {
        /// <summary>
        /// Passed to GetTypeValue in FromDictionary; only these two node types produce a wrapper.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfObjectType[] expectedTypes = new[]
        {
            PdfObjectType.Pages,
            PdfObjectType.Page
        };

        internal abstract override PdfObjectType Type { get; set; }

        /// <summary>
        /// Number of leaf pages under this node; the collection adds or subtracts it through
        /// IncrementCount on the parent whenever a node is inserted, replaced or removed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal abstract int LeafCount { get; }

        /// <summary>
        /// Builds an empty node of the same kind; InsertClone fills it afterwards through
        /// CloneMembers.
        /// </summary>
        internal abstract PdfPageObject CreateClone();
    }

    internal abstract partial class PdfPageObject
    {
        /// <summary>
        /// Backing dictionary; the constructor registers this wrapper as its attached object, so
        /// GetOrCreateAttachedObject on it returns this same instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected readonly PdfDictionary dictionary;

        /// <summary>
        /// Reached through the dictionary's root, so it is null when the root is null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfDocument Document => (PdfDocument)dictionary.Root?.AttachedObject;

        internal sealed override PdfBasicCollection Source => dictionary;

        internal sealed override PdfDictionary Dictionary => dictionary;

        /// <summary>
        /// Returns null when GetTypeValue gives no type, or a type that is neither Pages nor Page.
        /// </summary>
        internal static PdfPageObject FromDictionary(PdfDictionary dictionary)
        {
            if (dictionary.GetTypeValue(true, true, expectedTypes) is PdfObjectType type)
            {
                switch (type)
                {
                    case PdfObjectType.Pages:
                        return dictionary.GetOrCreateAttachedObject<PdfPages>();
                    case PdfObjectType.Page:
                        return dictionary.GetOrCreateAttachedObject<PdfPage>();
                }
            }

            return null;
        }

        private protected PdfPageObject(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
            this.dictionary.AttachedObject = this;
        }

        /// <summary>
        /// Copies the source's effective values, inherited ones included, since the getters walk
        /// Parent. When the documents differ, the source dictionary is first mapped to this one in
        /// the clone context. That way references to the source resolve to the clone while its
        /// resources are cloned.
        /// </summary>
        internal virtual void CloneMembers(PdfPageObject source)
        {
            var targetDocument = Document;
            if (!ReferenceEquals(targetDocument, source.Document))
                targetDocument.cloneContext.Set(source.Source, this.Source);

            // Resources are reused through CloneIfNeeded within one document. Across documents
            // they are cloned through the shared clone context, so several pages sharing one
            // resource dictionary still share one copy.
            if (source.Resources is { } resources && !ReferenceEquals(Resources, resources))
            {
                Resources = ReferenceEquals(targetDocument, source.Document)
                    ? resources.CloneIfNeeded()
                    : targetDocument.cloneContext.GetOrClone(resources.Source).GetOrCreateAttachedObject<PdfContentResources>();
            }

            // Nothing is written when the value already equals what this node gets, for example
            // from its new parent, so inheritance stays in place.
            if (source.MediaBox is { } mediaBox && !mediaBox.Equals(MediaBox))
                MediaBox = mediaBox.Clone();

            if (source.CropBox is { } cropBox && !cropBox.Equals(CropBox))
                CropBox = cropBox.Clone();

            if (Rotate != source.Rotate)
                Rotate = source.Rotate;
        }
    }

    internal abstract partial class PdfPageObject
    {
        /// <summary>
        /// Each descriptor pairs a key with its value type, number, minimum PDF version and
        /// options; Parent is marked Indirect, the other page entries Optional.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ParentEntryInfo = new(
             "Parent",
             PdfValueTypes.Dictionary,
             85,
             PdfVersion.PDF_1_0,
             PdfValueOptions.Indirect);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo MediaBoxEntryInfo = new(
            "MediaBox",
            PdfValueTypes.Array,
            85,
            PdfVersion.PDF_1_0,
            PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo CropBoxEntryInfo = new(
            "CropBox",
            PdfValueTypes.Array,
            85,
            PdfVersion.PDF_1_0,
            PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo BleedBoxEntryInfo = new(
            "BleedBox",
            PdfValueTypes.Array,
            85,
            PdfVersion.PDF_1_3,
            PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo TrimBoxEntryInfo = new(
            "TrimBox",
            PdfValueTypes.Array,
            85,
            PdfVersion.PDF_1_3,
            PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ArtBoxEntryInfo = new(
            "ArtBox",
            PdfValueTypes.Array,
            85,
            PdfVersion.PDF_1_3,
            PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo RotateEntryInfo = new(
            "Rotate",
            PdfValueTypes.Number,
            86,
            PdfVersion.PDF_1_0,
            PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfDictionaryEntryInfo ResourcesEntryInfo = new(
            "Resources",
            PdfValueTypes.Dictionary,
            85,
            PdfVersion.PDF_1_0,
            PdfValueOptions.Optional);

        /// <summary>
        /// The setter is private; the collection changes it only through SetParent.
        /// </summary>
        public PdfPages Parent
        {
            get => dictionary.GetValue<PdfDictionary>(ParentEntryInfo)?.GetOrCreateAttachedObject<PdfPages>();
            private set => dictionary[ParentEntryInfo] = value?.Dictionary;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfContentResources Resources
        {
            // Resolved from the nearest node that has the entry, but the setter writes only to
            // this node's own dictionary.
            get => ((PdfDictionary)GetInheritableValue(ResourcesEntryInfo))?.GetOrCreateAttachedObject<PdfContentResources>();
            set => dictionary[ResourcesEntryInfo] = value?.Dictionary.AsSettable(false);
        }

        public PdfRectangle MediaBox
        {
            // Null when neither this node nor any ancestor has a MediaBox.
            get => ((PdfArray)GetInheritableValue(MediaBoxEntryInfo))?.GetOrCreateAttachedObject<PdfRectangle>();
            set => dictionary[MediaBoxEntryInfo] = value?.Source.AsSettable(false);
        }

        public void SetMediaBox(double left, double bottom, double right, double top)
        {
            MediaBox = PdfRectangle.Create(left, bottom, right, top);
        }

        /// <summary>
        /// Anchors the box at the origin, e.g. SetMediaBox(612, 792) gives left 0, bottom 0, right
        /// 612, top 792.
        /// </summary>
        public void SetMediaBox(double width, double height)
        {
            SetMediaBox(0, 0, width, height);
        }

        public PdfRectangle CropBox
        {
            // Without its own or an inherited CropBox, this returns the very MediaBox instance,
            // which IntersectWithMediaBox detects by reference.
            get => ((PdfArray)GetInheritableValue(CropBoxEntryInfo))?.GetOrCreateAttachedObject<PdfRectangle>() ?? MediaBox;
            [param: AllowNull]
            set => dictionary[CropBoxEntryInfo] = value?.Source.AsSettable(false);
        }

        public void SetCropBox(double left, double bottom, double right, double top)
        {
            CropBox = PdfRectangle.Create(left, bottom, right, top);
        }

        public void SetCropBox(double width, double height)
        {
            SetCropBox(0, 0, width, height);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfRectangle BleedBox
        {
            // Unlike MediaBox and CropBox, these three are read from this node's own dictionary
            // only and fall back to CropBox.
            get => ((PdfArray)dictionary[BleedBoxEntryInfo])?.GetOrCreateAttachedObject<PdfRectangle>() ?? CropBox;
            set => dictionary[BleedBoxEntryInfo] = value?.Source.AsSettable(false);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfRectangle TrimBox
        {
            get => ((PdfArray)dictionary[TrimBoxEntryInfo])?.GetOrCreateAttachedObject<PdfRectangle>() ?? CropBox;
            set => dictionary[TrimBoxEntryInfo] = value?.Source.AsSettable(false);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfRectangle ArtBox
        {
            get => ((PdfArray)dictionary[ArtBoxEntryInfo])?.GetOrCreateAttachedObject<PdfRectangle>() ?? CropBox;
            set => dictionary[ArtBoxEntryInfo] = value?.Source.AsSettable(false);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfRectangle Area => GetArea(PdfOutputDeviceType.Screen);

        /// <summary>
        /// The viewer preferences choose which boundary applies to the given output device; GetBox
        /// then resolves and clips it.
        /// </summary>
        private protected PdfRectangle GetArea(PdfOutputDeviceType outputDevice) => GetBox(Document.ViewerPreferences.GetArea(outputDevice));

        private protected PdfRectangle GetClip(PdfOutputDeviceType outputDevice) => GetBox(Document.ViewerPreferences.GetClip(outputDevice));

        /// <summary>
        /// Any boundary other than the four named ones yields the MediaBox unclipped.
        /// </summary>
        private PdfRectangle GetBox(PdfPageBoundaryType pageBoundaryType)
        {
            return pageBoundaryType switch
            {
                PdfPageBoundaryType.CropBox => IntersectWithMediaBox(CropBox),
                PdfPageBoundaryType.BleedBox => IntersectWithMediaBox(BleedBox),
                PdfPageBoundaryType.TrimBox => IntersectWithMediaBox(TrimBox),
                PdfPageBoundaryType.ArtBox => IntersectWithMediaBox(ArtBox),
                _ => MediaBox
            };
        }

        /// <summary>
        /// Clips a box to the MediaBox, e.g. crop 50 50 700 500 within media 0 0 612 792 gives 50
        /// 50 612 500.
        /// </summary>
        private PdfRectangle IntersectWithMediaBox(PdfRectangle box)
        {
            var mediaBox = MediaBox;
            if (ReferenceEquals(box, mediaBox))
                return box;

            // A box wholly inside the MediaBox is returned as is, without allocating a new
            // rectangle.
            if (box.Left >= mediaBox.Left && box.Bottom >= mediaBox.Bottom && box.Right <= mediaBox.Right && box.Top <= mediaBox.Top)
                return box;

            return PdfRectangle.Create(
                Math.Max(box.Left, mediaBox.Left),
                Math.Max(box.Bottom, mediaBox.Bottom),
                Math.Min(box.Right, mediaBox.Right),
                Math.Min(box.Top, mediaBox.Top));
        }

        public int Rotate
        {
            // Defaults to 0 when no node in the chain has a Rotate entry.
            get => ((PdfInteger)GetInheritableValue(RotateEntryInfo))?.Value ?? 0;
            set
            {
                // Accepts 0, 90, 270 and also negatives such as -90, since -90 % 90 is 0; 45
                // throws.
                if (value % 90 != 0)
                    throw new ArgumentException(Messages.ValueMustBeMultipleOf(90), nameof(value));

                dictionary[RotateEntryInfo] = PdfInteger.Create(value);
            }
        }
    }

    internal abstract partial class PdfPageObject
    {
        /// <summary>
        /// Exists because the Parent setter is private; AttachItem and DetachItem call it.
        /// </summary>
        internal void SetParent(PdfPages value)
        {
            Parent = value;
        }

        /// <summary>
        /// Runs when a page is attached. Both checks use the inherited getters, so an entry is
        /// written only when no ancestor supplies it either.
        /// </summary>
        internal void SetRequiredValues()
        {
            if (Resources is null)
                Resources = PdfContentResources.Create();

            if (MediaBox is null)
                SetMediaBox(0, 0, 595.32, 841.92);
        }

        /// <summary>
        /// DetachItem calls this before clearing Parent, while the chain can still be walked, so a
        /// detached node keeps its resources, boxes and rotation.
        /// </summary>
        internal void SetInheritedValues()
        {
            SetInheritedValue(ResourcesEntryInfo);
            SetInheritedValue(MediaBoxEntryInfo);
            SetInheritedValue(CropBoxEntryInfo);
            SetInheritedValue(RotateEntryInfo);
        }

        private void SetInheritedValue(PdfDictionaryEntryInfo entryInfo)
        {
            // An entry the node already owns is left untouched.
            if (dictionary[entryInfo] is null)
            {
                var value = GetInheritableValue(entryInfo);
                if (value is not null)
                {
                    // A container that is not the value of an indirect object is deep-cloned, so
                    // the node gets its own copy rather than sharing the ancestor's direct
                    // container.
                    if (!value.IsValue)
                    {
                        var container = (PdfBasicContainer)value;
                        if (!container.IsValueOfIndirect)
                            value = container.Clone(true);
                    }

                    dictionary[entryInfo] = value;
                }
            }
        }

        /// <summary>
        /// The nearest node wins: this node first, then each parent in turn; null when no node has
        /// the entry.
        /// </summary>
        private PdfBasicObject GetInheritableValue(PdfDictionaryEntryInfo entryInfo)
        {
            for (PdfPageObject page = this; page is not null; page = page.Parent)
            {
                var parentValue = page.dictionary[entryInfo];
                if (parentValue is not null)
                    return parentValue;
            }

            return null;
        }
    }
}
