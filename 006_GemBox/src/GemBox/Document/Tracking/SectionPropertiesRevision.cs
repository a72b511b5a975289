/*
 * Exposes a tracked revision of section properties by wrapping a SectionLayout that the base
 * Revision stores as its revision data. Each property getter builds its sub-object on first read,
 * so callers never get null. The PageSetup setter also assigns ownership: a PageSetup that already
 * has an owner is rejected, and an accepted one is given this revision as its owner.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document.Tracking
{
    /// <summary>
    /// Represents document section properties revision.
    /// </summary>
    public partial class SectionPropertiesRevision : Revision
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SectionPropertiesRevision class with the specified document model.
        /// </summary>
        /// <param name="document">Document to create properties for.</param>
        public SectionPropertiesRevision(DocumentModel document) : base(new SectionLayout())
        {
            this.document = document;
        }
        
        internal SectionPropertiesRevision(Element owner, SectionLayout syncSectionProperties) : base(owner, syncSectionProperties)
        {
            document = owner.Document;
        }

        /// <summary>
        /// Both constructors pass a SectionLayout to the base, and this cast relies on that.
        /// </summary>
        internal SectionLayout GetSectionProperties() => (SectionLayout)GetRevisionData();

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets section of page in a document.
        /// </summary>
        public PageSetup PageSetup
        {
            get
            {
                // Creating the PageSetup on first read means a caller can change settings without
                // assigning one first.
                if (GetSectionProperties().GetPageSetup() == null)
                {
                    GetSectionProperties().SetPageSetup(new PageSetup());
                }

                return GetSectionProperties().GetPageSetup();
            }
            [param: AllowNull]
            set
            {
                // A PageSetup can have only one owner, so one taken from another section or
                // revision is refused rather than shared.
                if (value != null && value.Owner != null)
                {
                    throw new InvalidOperationException(ResourceStrings.GetString(-1864909069));
                }

                // Null is allowed here and clears the setting; the next get then creates a new
                // empty PageSetup.
                GetSectionProperties().SetPageSetup(value);

                // The owner is set only after storing, and it is skipped when null was assigned.
                if (GetSectionProperties().GetPageSetup() != null)
                {
                    GetSectionProperties().GetPageSetup().Owner = this;
                }
            }
        }

        /// <summary>
        /// Gets footnote settings.
        /// </summary>
        public NoteSettings FootnoteSettings
        {
            get
            {
                if (GetSectionProperties().GetFootnoteSettings() == null)
                {
                    // These settings have no setter, so creating them on first read is the only
                    // way they come into being.
                    GetSectionProperties().SetFootnoteSettings(new NoteSettings(null, NoteType.Footnote));
                }

                return GetSectionProperties().GetFootnoteSettings();
            }
        }

        /// <summary>
        /// Gets endnote settings.
        /// </summary>
        public NoteSettings EndnoteSettings
        {
            get
            {
                if (GetSectionProperties().GetEndnoteSettings() == null)
                {
                    GetSectionProperties().SetEndnoteSettings(new NoteSettings(null, NoteType.Endnote));
                }

                return GetSectionProperties().GetEndnoteSettings();
            }
        }

        #endregion
    }
}
