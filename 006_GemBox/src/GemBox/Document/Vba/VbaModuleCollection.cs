using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Document.Vba
{
    /// <summary>
    /// Represents collection of document's VBA modules.
    /// </summary>
    public sealed class VbaModuleCollection : IEnumerable<VbaModule>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly VbaProject vbaProject;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly NamedItemCollection4 syncVbaMacroModuleCollection;

        #region Constructors

        internal VbaModuleCollection(VbaProject vbaProject)
        {
            this.vbaProject = vbaProject;
            // The collection works directly on the project's module list, so changes apply to the
            // project data at once.
            syncVbaMacroModuleCollection = vbaProject.GetData().GetParent().GetModules();
        }

        #endregion

        #region Public Properties

        internal NamedItemCollection4 GetList() => syncVbaMacroModuleCollection;
        internal VbaProject GetProject() => vbaProject;

        /// <summary>
        /// Gets the number of VBA modules contained in the collection.
        /// </summary>
        public int Count => GetList().GetCount();

        #endregion

        #region Private Methods
        private VbaModule AddInternal(TextValue2 vbaModuleData, string name, VbaModuleType vbaModuleType)
        {
            // Every change first marks the project modified, which discards its stored bytes.
            GetProject().SetModified(true);
            GetList().Add4(vbaModuleData, name, (EntryOptions)vbaModuleType);

            // The returned wrapper shares the data just added, so edits through it reach the
            // collection.
            return new VbaModule(GetProject(), vbaModuleData.GetSource());
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adds new procedural VBA module to the project.
        /// </summary>
        /// <param name="name">The name of the VBA module to add.</param>
        /// <returns>The newly added VBA module.</returns>        
        public VbaModule Add(string name)
        {
            return Add(name, VbaModuleType.Procedural);
        }

        /// <summary>
        /// Adds new VBA module to the project.
        /// </summary>
        /// <param name="name">The name of the VBA module to add.</param>
        /// <param name="vbaModuleType">Type of the VBA module.</param>
        /// <returns>The newly added VBA module.</returns>
        public VbaModule Add(string name, VbaModuleType vbaModuleType)
        {
            // A new module starts with an empty TextValue2 entry.
            return AddInternal(new TextValue2(), name, vbaModuleType);
        }

        /// <summary>
        /// Adds a copy of the VBA module to the project.
        /// </summary>
        /// <param name="vbaModule">The VBA module to copy.</param>
        /// <returns>The copy VBA module.</returns>
        public VbaModule AddCopy(VbaModule vbaModule)
        {
            ArgumentValidator.CheckNotNull(vbaModule, ResourceStrings.GetString(-1864915252));

            // The copy is a clone, so later edits to the source module do not affect it.
            SheetDefinition copyVbaModule = vbaModule.GetData().CloneFor(false, null, null);
            // Like Add, this path marks the project modified, which discards its stored bytes.
            GetProject().SetModified(true);
            GetList().Attach(new TextValue2(), copyVbaModule);

            return new VbaModule(GetProject(), copyVbaModule);
        }
        /// <summary>
        /// Removes all VBA modules from the collection.
        /// </summary>        
        public void Clear()
        {
            GetProject().SetModified(true);
            GetList().Clear3();
        }

        /// <summary>
        /// Determines whether the collection contains a VBA module with the specified name.
        /// </summary>
        /// <param name="name">The name of the VBA module.</param>
        /// <returns>True if VBA module was found in the collection; otherwise, false.</returns>        
        public bool Contains(string name)
        {
            // Lookup is by name only; module type is not considered.
            return GetList().ContainsName(name);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the VBA modules in the collection.
        /// </summary>
        /// <returns>The <see cref="VbaModuleCollection"/> enumerator.</returns>                
        public IEnumerator<VbaModule> GetEnumerator()
        {
            // A new wrapper is made for each item on each enumeration, so wrappers are compared
            // with Equals, not by reference.
            return ((IEnumerable<TextValue2>)GetList()).Select(s => new VbaModule(GetProject(), s.GetSource())).GetEnumerator();
        }

        /// <summary>
        /// Removes the VBA module with the specified name from the collection.
        /// </summary>
        /// <param name="name">The name of the VBA module to remove.</param>
        public void Remove(string name)
        {
            GetProject().SetModified(true);
            GetList().RemoveByName(name);
        }

        /// <summary>
        /// Removes the first occurrence of a specific VBA module from the collection.
        /// </summary>
        /// <param name="vbaModule">The VBA module to remove.</param>
        /// <remarks>If the <b>vbaModule</b> is a null, than no action is performed.</remarks>
        public void Remove(VbaModule vbaModule)
        {
            // A null module is ignored before the project is marked modified, so nothing changes.
            if (vbaModule == null)
                return;
            GetProject().SetModified(true);
            // Removal is by the module's current name, so any module with that name is removed,
            // not necessarily this instance.
            GetList().RemoveByName(vbaModule.Name);
        }

        /// <summary>
        /// Removes the VBA module at the specified index from the collection.
        /// </summary>
        /// <param name="index">Index of the VBA module to remove.</param>
        public void RemoveAt(int index)
        {
            // The project is marked modified before the index is checked, so a bad index still
            // discards the stored bytes.
            GetProject().SetModified(true);
            GetList().RemoveAt2(index);
        }

        /// <summary>
        /// Tries to get the VBA module with the specified name.
        /// </summary>
        /// <param name="name">The name of the VBA module.</param>
        /// <param name="vbaModule">The VBA module we are looking for.</param>
        /// <returns>True if VBA module exists in the collection.</returns>                
        public bool TryGet(string name, out VbaModule vbaModule)
        {
            // On failure the out value is set to null and false is returned.
            if (!GetList().TryGetByName(name, out TextValue2 syncModule))
            {
                vbaModule = null;
                return false;
            }
            vbaModule = new VbaModule(GetProject(), syncModule.GetSource());
            return true;
        }
        #endregion

        /// <summary>
        /// Gets the VBA module at the specified index.
        /// </summary>
        /// <param name="index">The index of the VBA module to get.</param>
        /// <returns>The VBA module at the specified index.</returns>
        public VbaModule this[int index] => new VbaModule(GetProject(), GetList()[index].GetSource());

        /// <summary>
        /// Gets the element with the specified name.
        /// </summary>
        /// <param name="name">The name of the element to get.</param>
        /// <returns>The element with the specified name.</returns>                
        public VbaModule this[string name] => new VbaModule(GetProject(), GetList()[name].GetSource());

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Matching properties
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DocumentModel Document { get; set; }
        #endregion
    }
}
