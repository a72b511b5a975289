using System;

namespace External.Rendering.DocumentObjectModel
{
    /// <summary>
    /// Provides helper methods for document relations.
    /// </summary>
    internal static class DocumentRelations
    {
        /// <summary>
        /// Returns the parent of a <see cref="DocumentObject"/>.
        /// </summary>
        /// <param name="documentObject">The <see cref="DocumentObject"/> instance.</param>
        public static DocumentObject GetParent(DocumentObject documentObject)
        {
            // Only the direct parent is returned; null if the object has no parent.
            if (documentObject == null)
                throw new ArgumentNullException("documentObject");

            return documentObject.Parent;
        }

        /// <summary>
        /// Returns the parent of a <see cref="DocumentObject"/>.
        /// </summary>
        /// <param name="documentObject">The <see cref="DocumentObject"/> instance.</param>
        /// <param name="type">The type of the relation.</param>
        public static DocumentObject GetParentOfType(DocumentObject documentObject, Type type)
        {
            if (documentObject == null)
                throw new ArgumentNullException("documentObject");

            if (type == null)
                throw new ArgumentNullException("type");
            
            // Walks up one level per call until an ancestor of exactly the given type is found.
            // Subclasses of the type do not match. Returns null after the root.
            if (documentObject.Parent != null)
            {
				Type parentType = documentObject.Parent.GetType();

                if (parentType == type)
                    return documentObject.Parent;
                
                return GetParentOfType(documentObject.Parent, type);
            }
            
            return null;
        }

        /// <summary>
        /// Returns the parent of a <see cref="DocumentObject"/>.
        /// </summary>
        /// <typeparam name="T">The type of the relation.</typeparam>
        /// <param name="documentObject">The <see cref="DocumentObject"/> instance.</param>
        public static T GetParentOfType<T>(DocumentObject documentObject) where T : DocumentObject
        {
            // The cast is safe for a null result, so this also returns null when no ancestor
            // matches.
            return (T)GetParentOfType(documentObject, typeof(T));
		}

        /// <summary>
        /// Determines whether <see cref="DocumentObject"/> at the page level.
        /// </summary>
        /// <param name="documentObject">The <see cref="DocumentObject"/> instance.</param>
        public static bool IsPageLevel(DocumentObject documentObject)
        {
			// Page level means the grandparent is a Section or HeaderFooter. The object must have
			// a parent.
			DocumentObject parentParent = documentObject.Parent.Parent;
			return parentParent is Section || parentParent is HeaderFooter;
		}
    }
}
