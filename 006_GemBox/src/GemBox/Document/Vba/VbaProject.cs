/*
 * Holds a VBA project in two forms: the raw stored bytes and a parsed model built from them on
 * demand, or a default empty model when there are no bytes. GetData creates the model lazily. Any
 * SetModified(true) call discards the bytes, which leaves the model as the only content. The
 * module collection reads its list from the model, and Clone copies the model, the change flag,
 * the bytes and the associations.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Document.Vba
{
    /// <summary>
    /// Represents document's VBA project.
    /// </summary>
    public sealed partial class VbaProject
    {
        #region Private Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private VbaModuleCollection vbaModuleCollection;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FormatContext innerVbaProject;

        /// <summary>
        /// This is null once the project has been marked modified, and also for projects created
        /// from a model.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte[] vbaProjectData;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<FontKey4> references = new List<FontKey4>();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly HashSet<VbaAssociation> associations = new HashSet<VbaAssociation>();

        #endregion

        #region Constructors

        private VbaProject(byte[] vbaProjectData)
        {
            // The module collection is not built here; Modules creates it on first access.
            SetBytes(vbaProjectData);
        }

        private VbaProject(FormatContext vbaProject)
        {
            // The model must be assigned before the collection is built, because the collection's
            // constructor reads its module list through GetData.
            this.innerVbaProject = vbaProject;
            vbaModuleCollection = new VbaModuleCollection(this);
        }

        internal VbaProject(DocumentModel document, byte[] vbaProjectData) : this(vbaProjectData)
        {
            SetDocument(document);
        }

        internal VbaProject(DocumentModel document, FormatContext vbaProject) : this(vbaProject)
        {
            SetDocument(document);
        }
        #endregion

        #region Internal Methods

        internal byte[] GetBytes()
        {
            return vbaProjectData;
        }

        internal void SetBytes(byte[] value)
        {
            vbaProjectData = value;
        }
        internal bool IsModified() => hasChanged;

        internal void SetModified(bool value)
        {
            hasChanged = value;

            // Clearing the bytes means they will no longer be used as the project's content.
            if (value)
            {
                //Delete project content (if that was a case).
                SetBytes(null);
            }
        }

        internal FormatContext GetData()
        {
            // When neither bytes nor a model exist, this creates a default empty model.
            return innerVbaProject ?? (innerVbaProject = CreateSyncVbaProject());
        }


        /// <summary>
        /// Gets collection of document's VBA modules.
        /// </summary>        
        public VbaModuleCollection Modules => vbaModuleCollection ?? (vbaModuleCollection = new VbaModuleCollection(this));

        /// <summary>
        /// Gets or sets the name of the VBA project.
        /// </summary>
        public string Name
        {
            get => GetData().GetCellFormat().GetName();
            set
            {
                // This sets the flag directly rather than calling SetModified, so any stored bytes
                // are kept.
                hasChanged = true;
                GetData().GetCellFormat().SetName(value);
                // The project title is kept equal to the name.
                GetData().GetParent().GetWorkbookItem().GetProjectReference().GetTitleInfo().SetProjectTitle(value);
            }
        }

        internal void EnsureData()
        {
            // Unlike GetData, this builds the model only when bytes exist and never creates a
            // default one.
            if (innerVbaProject == null && GetBytes() != null)
            {
                innerVbaProject = CreateSyncVbaProject();
            }
        }

        internal List<FontKey4> GetReferences() => references;

        internal HashSet<VbaAssociation> GetAssociations() => associations;

        internal DocumentModel GetDocument() => document;

        internal void SetDocument(DocumentModel value) => document = value;

        internal static VbaProject Create(DocumentModel document, string name)
        {
            // The Name initializer runs the setter, so a new project starts with hasChanged set to
            // true.
            return new VbaProject(document, FormatContext.CreateDefault())
            {
                Name = name
            };
        }

        #endregion

        #region Private methods

        private FormatContext CreateSyncVbaProject()
        {
            if (GetBytes() != null)
            {
                // The reader callback is applied to each record while the bytes are parsed.
                return VbaProjectSerializer.Load(record => VbaModuleReader.Read(record), GetBytes());
            }
            else
            {
                return FormatContext.CreateDefault();
            }
        }

        internal VbaProject Clone(DocumentModel document)
        {
            // Calling GetData builds the source model first if it has not been built yet.
            VbaProject copyClone = new VbaProject(document, GetData()?.Clone())
            {
                hasChanged = hasChanged,
            };

            // The same array is assigned, so the original and the clone share the stored bytes.
            copyClone.SetBytes(GetBytes());

            HashSet<VbaAssociation> associationsCopy = copyClone.GetAssociations();
            // The set itself is new, but the associations it contains are the same ones as in the
            // original.
            foreach (VbaAssociation association in GetAssociations())
            {
                associationsCopy.Add(association);
            }

            return copyClone;
        }
        #endregion

        #region Public methods and properties

        /// <summary>
        /// Deletes VBA project from the document.
        /// </summary>
        public void Delete()
        {
            // Only the document's reference to the project is cleared; this object stays
            // unchanged.
            GetDocument().vbaProject = null;
        }



        #endregion
    }
}
