/*
 * Groups a dir stream with the module collection it owns and a back-reference to the root storage.
 * Dir is fixed at construction, while Parent and Modules can be replaced later.
 */
using GemBox.Vba.Streams;

namespace GemBox.Vba.Storages
{
    internal class VbaStorage
    {
        #region Instance Properties

        public ProjectRootStorage Parent { get; set; }

        public DirStream Dir { get; }

        public VbaModuleDataContainerCollection Modules { get; set; }

        #endregion

        #region Constructors
        internal VbaStorage(DirStream dirStream)
        {
            this.Dir = dirStream;
            // The collection receives this storage as its owner.
            this.Modules = new VbaModuleDataContainerCollection(this);
        }

        /// <summary>
        /// This sets Parent directly, so the parent's own Vba property is not updated; assigning
        /// through ProjectRootStorage.Vba links both sides.
        /// </summary>
        internal VbaStorage(ProjectRootStorage parent, DirStream dirStream) : this(dirStream)
        {
            this.Parent = parent;
        }

        #endregion
    }
}
