/*
 * Describes one relationship of a preserved part, with a Target that is either a string, reported
 * as an external link, or a PreservedPart inside the package. Clone keeps Id and RelationshipType,
 * deep-clones a part target with the given predicate, and reuses any other target object as it is.
 */
using System;

namespace GemBox.Packaging.Preservation
{
    internal sealed class PreservedRelationship : ICloneable
    {
        public string Id { get; }
        public string RelationshipType { get; }

        public bool IsTargetModeExternal => this.Target is string;
        public string TargetLink => this.Target as string;
        public PreservedPart TargetPart => this.Target as PreservedPart;
        public object Target { get; }

        public PreservedRelationship(string id, string relationshipType, object target)
        {
            this.Id = id;
            this.RelationshipType = relationshipType;
            this.Target = target;
        }

        object ICloneable.Clone() => this.Clone(null);

        public PreservedRelationship Clone(Predicate<PreservedRelationship> predicate)
        {
            return new PreservedRelationship(this.Id, this.RelationshipType, this.TargetPart?.Clone(predicate) ?? this.Target);
        }
    }
}
