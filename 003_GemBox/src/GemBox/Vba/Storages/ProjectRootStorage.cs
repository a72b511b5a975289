/*
 * Holds a compound file together with the objects parsed from its project streams and its VBA
 * storage. The Vba setter keeps a two-way link: it points the assigned storage's Parent back at
 * this root and detaches the previous storage if it still pointed here. CreateEmpty builds a new
 * compound file containing a VBA storage and pairs it with default project objects.
 */
using GemBox.External.CompoundFile;
using GemBox.Vba.Streams;

namespace GemBox.Vba.Storages
{
    internal class ProjectRootStorage
    {
        #region Instance Members

        internal CompoundFile CompoundFile { get; }
        private VbaStorage vba;

        #endregion

        #region Instance Properties

        public ProjectStream Project { get; set; }

        public ProjectWmStream ProjectWm { get; set; }

        public ProjectLkStream ProjectLk { get; set; }

        #endregion

        #region Constructors

        public ProjectRootStorage(CompoundFile compoundFile)
        {
            this.CompoundFile = compoundFile;
        }

        #endregion

        #region Instance Properties

        public VbaStorage Vba
        {
            get
            {
                return vba;
            }

            set
            {
                // The old storage is detached only if its Parent still points here. The new value
                // must not be null, because its Parent is set without a check.
                if (vba?.Parent == this)
                {
                    vba.Parent = null;
                }

                value.Parent = this;
                vba = value;
            }
        }

        #endregion

        #region Static Methods

        public static ProjectRootStorage CreateEmpty()
        {

            var compoundFile = new CompoundFile();
            // Adds the VBA storage to the new compound file's root. ProjectLk stays null in an
            // empty project.
            compoundFile.RootStorage.AddStorage("VBA");

            return new ProjectRootStorage(compoundFile)
            {
                Project = ProjectStream.CreateEmpty(),
                ProjectWm = ProjectWmStream.CreateEmpty(),
                Vba = new VbaStorage(DirStream.CreateEmpty())
            };
        }

        #endregion
    }
}
