/*
 * Holds the raw bytes, name hint, content type and compression flag of a package part that is kept
 * as-is, along with its outgoing relationships. Relationships are collected with AddRelationship
 * while the part is built. Write then stores the data and freezes any existing list as read-only,
 * so every relationship must be added before Write. Clone shares the data array, and it either
 * shares the relationship objects or, given a predicate, deep-clones the matching ones along with
 * their target parts.
 */
using GemBox.IO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace GemBox.Packaging.Preservation
{
    internal sealed class PreservedPart : ICloneable
    {
        public string NameHint { get; }
        public string ContentType { get; }
        public bool ShouldCompress { get; }
        public byte[] Data { get; private set; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IList<PreservedRelationship> relationships;

        public PreservedPart(string nameHint, string contentType, bool shouldCompress)
        {
            this.NameHint = nameHint;
            this.ContentType = contentType;
            this.ShouldCompress = shouldCompress;
        }

        /// <summary>
        /// Returns null, not an empty sequence, when AddRelationship was never called.
        /// </summary>
        public IEnumerable<PreservedRelationship> Relationships => relationships;

        public void Write(Stream stream) => this.Write(stream.ToArray());

        public void Write(byte[] data)
        {
            this.Data = data;
            // After this wrap, any further AddRelationship call fails, because ReadOnlyCollection
            // throws NotSupportedException on Add.
            if (relationships != null)
                relationships = new ReadOnlyCollection<PreservedRelationship>(relationships);
        }

        public void AddRelationship(PreservedRelationship relationship)
        {
            if (relationships == null)
                relationships = new List<PreservedRelationship>();
            relationships.Add(relationship);
        }

        object ICloneable.Clone() => this.Clone(null);

        public PreservedPart Clone(Predicate<PreservedRelationship> predicate)
        {
            // The byte array is shared, not copied, so the source and the clone refer to the same
            // Data.
            var result = new PreservedPart(this.NameHint, this.ContentType, this.ShouldCompress)
            {
                Data = this.Data
            };

            // With a predicate, relationships that match are cloned, recursively cloning their
            // target parts with the same predicate, and the rest are reused; without one, the list
            // is copied shallowly. Either way the clone gets a mutable List, even if the source
            // list was frozen by Write.
            if (this.relationships != null)
                result.relationships = predicate != null ?
                    this.relationships.Select(r => predicate(r) ? r.Clone(predicate) : r).ToList() :
                    new List<PreservedRelationship>(this.relationships);

            return result;
        }
    }
}
