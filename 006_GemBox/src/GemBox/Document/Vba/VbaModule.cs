using System;
using System.Diagnostics;

namespace GemBox.Document.Vba
{
    /// <summary>
    /// Represents a VBA module in a macro code of the VBA project.
    /// </summary>
    public sealed class VbaModule
    {
        #region Private Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly VbaProject vbaProject;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly SheetDefinition syncVbaModule;

        #endregion


        #region Constructors

        /// <summary>
        /// A module is a thin wrapper; several wrappers can share one SheetDefinition.
        /// </summary>
        internal VbaModule(VbaProject vbaProject, SheetDefinition syncVbaModule)
        {
            this.vbaProject = vbaProject;
            this.syncVbaModule = syncVbaModule;
        }

        #endregion

        #region Internal Properties
        internal VbaProject GetProject() => vbaProject;

        internal SheetDefinition GetData() => syncVbaModule;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the name of the VBA module.
        /// </summary>
        public string Name
        {
            get => GetData().GetName();
            set
            {
                // Marking the project modified drops its stored bytes, so the project is rebuilt
                // from the module data on save.
                GetProject().SetModified(true);
                GetData().Rename(value);
            }
        }

        /// <summary>
        /// Gets or sets the VBA code of the module.
        /// </summary>
        public string Code
        {
            // The code text is read from the Name member of the underlying data, not from GetName,
            // which holds the module name.
            get => GetData().Name;
            set
            {
                GetProject().SetModified(true);
                GetData().Name = value;
            }
        }

        /// <summary>
        /// Gets the type of the VBA module.
        /// </summary>
        public VbaModuleType Type => (VbaModuleType)GetData().GetKind();
        #endregion

        #region Internal methods
        internal static VbaModule Create(VbaProject vbaProject, string name, string text, VbaModuleType vbaModuleType)
        {
            // The module type is cast straight to EntryOptions, so the two enums must keep
            // matching values.
            return new VbaModule(vbaProject, new SheetDefinition(name, text, (EntryOptions)vbaModuleType));
        }
        #endregion
        #region Equals and GetHashCode implementation

        /// <exclude />
        public override bool Equals(object obj)
        {
            VbaModule vbaMacroModule = obj as VbaModule;
            if (vbaMacroModule == null)
            {
                return false;
            }
            // Equality and hashing follow the underlying data, so two wrappers over the same data
            // compare equal.
            return GetData().Equals(vbaMacroModule.GetData());
        }

        /// <exclude />
        public override int GetHashCode()
        {
            return GetData().GetHashCode();
        }

        #endregion
    }
}
