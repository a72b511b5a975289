using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using GemBox.Pdf.Actions;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf
{
    /// <summary>
    /// Represents an outline (bookmark) in the PDF document.
    /// </summary>
    public sealed partial class PdfOutline : PdfObject, IPdfActionHolder, IPdfDestinationHolder
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor m_title;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor m_parent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor m_prev;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor m_next;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor m_dest;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor m_structDest;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor m_color;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor m_flags;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfOutlineCollection m_outlines;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GemBox.Pdf.Actions.PdfActionCollection m_actions;

        static PdfOutline()
        {
            m_title = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898154296), PdfObjectType2.String, 376, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

            // Parent, Prev and Next must be indirect references, because outlines link to each
            // other as separate objects.
            m_parent = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149069), PdfObjectType2.Dictionary, 376, PdfVersion.PDF_1_0, PdfRequirement.Indirect, null);
            m_prev = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898121617), PdfObjectType2.Dictionary, 376, PdfVersion.PDF_1_0, PdfRequirement.Indirect, null);
            m_next = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898152249), PdfObjectType2.Dictionary, 376, PdfVersion.PDF_1_0, PdfRequirement.Indirect, null);

            m_dest = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898168246), PdfObjectType2.Unknown, 377, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
            m_structDest = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898418153), PdfObjectType2.Dictionary, 377, PdfVersion.PDF_1_1, PdfRequirement.Optional, null);

            m_color = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898418145), PdfObjectType2.Array, 377, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
            m_flags = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417161), PdfObjectType2.Number, 377, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

            // Registers a factory so that outline dictionaries read from a file are wrapped as
            // PdfOutline.
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfOutline>(a => new PdfOutline(a)));
        }

        private PdfOutline(PdfDictionary dictionary)
        {
            m_dictionary = dictionary;
            // The back-reference lets a parent dictionary's State resolve to this outline, which
            // ParentCollection depends on.
            m_dictionary.State = this;
        }

        internal override PdfBasicCollection Source => m_dictionary;
        internal override PdfDictionary GetDictionary() => m_dictionary;
        internal PdfDictionary GetParentDictionary() => (PdfDictionary)m_dictionary.GetEntry(m_parent);

        /// <summary>
        /// Gets the collection that this outline belongs to.
        /// </summary>
        public PdfOutlineCollection ParentCollection
        {
            get
            {
                var dictionary = GetParentDictionary();
                if (dictionary == null)
                    return null;

                // The parent is either the root outline collection or another outline, whose
                // Outlines holds this one.
                switch (dictionary.State)
                {
                    case PdfOutlineCollection os:
                        return os;

                    case PdfOutline pdfOutline:
                        return pdfOutline.Outlines;
                }

                // Any other owner on the parent dictionary is not a valid outline parent.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gets the outline that this outline belongs to.
        /// </summary>
        public PdfOutline Parent
        {
            get { return ParentCollection?.OwnerOutline; }
        }

        /// <summary>
        /// Creates a new outline.
        /// </summary>
		/// <returns>
		/// An instance of the <see cref="PdfOutline" /> class representing the created outline.
		/// </returns>
		internal static PdfOutline CreateEmpty()
        {
            var outline = new PdfOutline(PdfDictionary.Create());
            outline.Initialize();
            return outline;
        }

        private bool HasOutlines()
        {
            return PdfOutlineCollection.HasOutlinesKey(m_dictionary);
        }

        /// <summary>
        /// Gets the collection of sub-outlines.
        /// </summary>
        /// <value>
        /// The collection of sub-outlines.
        /// </value>
        public PdfOutlineCollection Outlines
        {
            get
            {
                if (m_outlines == null)
                    m_outlines = new PdfOutlineCollection(m_dictionary);
                return m_outlines;
            }
        }

        /// <summary>
        /// Gets or sets the title of the outline.
        /// </summary>
        /// <value>
        /// The title of the outline.
        /// </value>
        /// <exception cref="System.ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        public string Title
        {
            // Title is a required entry, so a missing title here would fail on the cast or call.
            get { return ((PdfString)m_dictionary.GetEntry(m_title)).ToString(); }
            set
            {
                Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));
                m_dictionary.SetEntry(m_title, PdfString.Create(value));
            }
        }

        /// <summary>
        /// Gets or sets the previous outline.
        /// </summary>
        internal PdfOutline Previous
        {
            set { m_dictionary.SetEntry(m_prev, value?.GetDictionary()); }
        }

        /// <summary>
        /// Gets or sets the next outline.
        /// </summary>
        internal PdfOutline Next
        {
            set { m_dictionary.SetEntry(m_next, value?.GetDictionary()); }
        }

        /// <summary>
        /// Gets or sets the destination of the outline.
        /// </summary>
        public PdfDestination Destination
        {
            get
            {
                var destination = m_dictionary.GetEntry(m_dest);
                switch (destination?.ObjectType)
                {
                    case PdfBasicObjectType.Dictionary:
                    case PdfBasicObjectType.Stream:
                        // Dictionary and stream destinations need the owning document to resolve,
                        // taken from the containing dictionary.
                        return PdfDestination.Create(destination, (PdfDocument) m_dictionary.ContainingDictionary?.State);

                    case PdfBasicObjectType.Array:
                        return PdfDestination.CreateFromArray((PdfArray)destination);
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    // A direct destination and a structure destination exclude each other, so
                    // setting one clears the other.
                    m_dictionary.SetEntry(m_dest, value.BasicObject.GetWritable(true));
                    m_dictionary.SetEntry(m_structDest, null);
                }
                else
                    m_dictionary.SetEntry(m_dest, null);
            }
        }

        /// <summary>
        /// Gets or sets the name of the destination of the outline.
        /// </summary>
        public string DestinationName
        {
            get
            {
                var destination = m_dictionary.GetEntry(m_dest);
                switch (destination?.ObjectType)
                {
                    case PdfBasicObjectType.Name:
                        return destination.ToString();

                    case PdfBasicObjectType.String:
                        // Named destinations stored as strings are read as raw bytes, which
                        // round-trips with the setter's byte encoding.
                        return ((PdfString)destination).ToString(PdfEncoding.Byte);
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    m_dictionary.SetEntry(m_dest,
                        PdfString.Create(value, PdfEncoding.Byte, PdfStringForm.Literal));
                    m_dictionary.SetEntry(m_structDest, null);
                }
                else
                    m_dictionary.SetEntry(m_dest, null);
            }
        }

        /// <summary>
        /// Gets the collection of actions that are performed when this outline is activated.
        /// </summary>
        /// <value>
        /// The collection of actions that are performed when this outline is activated.
        /// </value>
        public GemBox.Pdf.Actions.PdfActionCollection Actions
        {
            get
            {
                if (m_actions == null)
                    m_actions = new GemBox.Pdf.Actions.PdfActionCollection(this);
                return m_actions;
            }
        }

        /// <summary>
        /// Gets or sets whether the outline is closed.
        /// </summary>
        public bool Closed
        {
            // A negative open count marks the outline as closed, so an outline with no children
            // always reads as open.
            get { return Outlines.GetOpenCount() < 0; }
            set
            {
                var openCount = Outlines.GetOpenCount();
                // A count of 0 has no sign to flip, so closing an outline with no children does
                // nothing.
                if (openCount != 0 && openCount < 0 != value)
                {
                    // Flipping the sign toggles the state. The change is then passed to the parent
                    // so that its visible-descendant total stays consistent. For example, closing
                    // a node with 3 open children sets -3 here and adjusts the parent by -3.
                    Outlines.SetCount(openCount = -openCount);
                    ParentCollection?.AdjustCount(openCount);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the outline.
        /// </summary>
        public PdfColor? Color
        {
            get
            {
                var color = PdfColor.FromRgbArray(GetColorArray());
                // Only DeviceRGB colors are reported. Any other stored array reads as null.
                return color == null || color.Value.Space.Family != PdfColorSpaceFamily.DeviceRGB ? null : color;
            }
            set
            {
                if (value != null)
                {
                    if (value.Value.Space.Family != PdfColorSpaceFamily.DeviceRGB)
                        throw new ArgumentException(ContentFormatter.FormatColorSpaceFamilyPair(
                            value.Value.Space.Family, PdfColorSpaceFamily.DeviceRGB));

                    SetColorArray(value.Value.ToRgbArray());
                }
                else
                    SetColorArray(null);
            }
        }

        /// <summary>
        /// Gets or sets whether the outline text is italic.
        /// </summary>
        public bool Italic
        {
            // Bit 1 of the flags entry is italic and bit 2 is bold. The two bits are independent.
            get { return GetFlag(1); }
            set { SetFlag(1, value); }
        }

        /// <summary>
        /// Gets or sets whether the outline text is bold.
        /// </summary>
        public bool Bold
        {
            get { return GetFlag(2); }
            set { SetFlag(2, value); }
        }

        private PdfArray GetColorArray()
        {
            return (PdfArray)PdfObjectExtensions3.GetDictionaryEntry(m_dictionary, m_color);
        }

        private void SetColorArray(PdfArray array)
        {
            // An all-zero RGB color is not stored, so black and the absence of a color look the
            // same in the file.
            if (array != null && PdfInteger.Zero.Equals(array[0])
                && PdfInteger.Zero.Equals(array[1]) && PdfInteger.Zero.Equals(array[2]))
                array = null;

            m_dictionary.SetEntry(m_color, array?.GetWritable(true));
        }

        private void SetFlagsEntry(PdfInteger value)
        {
            // A flags value of 0 removes the entry instead of writing 0.
            m_dictionary.SetEntry(m_flags, value == null || value.Value == 0 ? null : value);
        }

        private bool GetFlag(int bit)
        {
            return ((GetFlagsEntry()?.Value ?? 0) & bit) != 0;
        }

        private void SetFlag(int bit, bool value)
        {
            var val = GetFlagsEntry()?.Value ?? 0;
            // Sets or clears only the requested bit and keeps any other bits already present.
            SetFlagsEntry(PdfInteger.Create(value ? val | bit : val & ~bit));
        }

        PdfDictionary IPdfActionHolder.GetStructureDestination() => (PdfDictionary) m_dictionary.GetEntry(m_structDest);
        void IPdfActionHolder.SetStructureDestination(PdfDictionary value)
        {
            // Setting a structure destination clears the direct destination, but clearing it
            // leaves the direct one in place.
            m_dictionary.SetEntry(m_structDest, value?.GetWritable(false));
            if (value != null)
                m_dictionary.SetEntry(m_dest, null);
        }

        /// <summary>
        /// Sets the destination of the outline.
        /// </summary>
        /// <param name="page">The <see cref="PdfPage" /> object representing the beginning of the destination.</param>
        /// <param name="viewType">The type of the view of the destination.</param>
        /// <param name="parameters">The optional parameters of the destination view.</param>
        /// <returns>The instance of the <see cref="PdfDestination" /> class representing the
        /// destination of the outline.</returns>
        /// <remarks>This method sets the <see cref="Destination" /> property to the new destination.</remarks>
        /// <exception cref="System.ArgumentNullException"><paramref name="page" /> is <c>null</c>.</exception>
        /// <exception cref="System.InvalidOperationException">
        /// <paramref name="page" /> is not a member of the document; or
        /// <paramref name="viewType" /> requires additional parameter(s), but
        /// <paramref name="parameters" /> has insufficient number of items.</exception>
        public PdfDestination SetDestination(PdfPage page, PdfDestinationViewType viewType, params double?[] parameters)
        {
            var dest = PdfDestination.Create();

            // Assigning the page first may throw if the page is not in the document, and this
            // happens before any view or destination is set.
            dest.Page = page;
            dest.SetView(viewType, parameters);

            Destination = dest;

            return dest;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Builds a detached copy that is not yet in a document. Children are copied recursively,
        /// and the open/closed state is applied last.
        /// </summary>
        internal PdfOutline CopyTo(PdfDocumentCopier context)
        {
            var clone = CreateEmpty();

            clone.Title = this.Title;

            PdfDestinationCopier.CopyDestination(clone, this, context, false);

            // The stored arrays and flags are copied as they are, so non-RGB colors and unknown
            // flag bits survive the copy.
            clone.SetColorArray(this.GetColorArray());
            clone.SetFlagsEntry(this.GetFlagsEntry());

            if (this.HasOutlines())
            {
                foreach (var outline in this.Outlines)
                    clone.Outlines.Add(outline.CopyTo(context));

                // Closed is set after all children are added, because the open count it negates is
                // only final once they are all present.
                clone.Closed = this.Closed;
            }

            return clone;
        }

        /* Explicit interface implementations */

        PdfBasicObject IPdfDestinationHolder.GetDestinationEntry()
        {
            return m_dictionary.GetEntry(m_dest);
        }

        void IPdfDestinationHolder.SetDestinationEntry(PdfBasicObject value)
        {
            m_dictionary.SetEntry(m_dest, value);
        }

        PdfBasicObject IPdfDestinationHolder.GetStructureDestinationEntry()
        {
            return m_dictionary.GetEntry(m_structDest);
        }

        void IPdfDestinationHolder.SetStructureDestinationEntry(PdfBasicObject value)
        {
            m_dictionary.SetEntry(m_structDest, value);
        }
    }
}
