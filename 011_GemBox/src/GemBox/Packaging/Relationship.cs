/*
 * Models package relationships and the per-owner collection that holds them. Each Relationship
 * stores its id, type, target and external flag, and finds its target Part lazily in the package's
 * part collection under the target's absolute path. RelationshipCollection keys items by id for
 * logical packages (ordinal comparison). For other packages it keys them by a composite
 * type/target/mode key (case-insensitive). It also fills itself from, and writes itself to, a
 * Relationships XML element.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using GemBox.Caching;
using GemBox.IO;
using GemBox.SharedStructures;

namespace GemBox.Packaging {

	internal sealed class Relationship {

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly Owner _owner;
		readonly string _id;
		readonly string _type;
		readonly string _target;
		readonly bool _isTargetExternal;
		
		/// <summary>
		/// Cache for TargetPart. If the lookup finds nothing this stays null, so the lookup runs
		/// again on the next read.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Part _targetPart;
		
		internal Relationship(Owner owner, string id, string type, string target, bool isTargetExternal) {
			
			_owner = owner;
			_id = id;
			_type = type;
			_target = target;
			_isTargetExternal = isTargetExternal;
		}
		
		public string Id {
			get { return _id; }
		}
		
		public string Type {
			get { return _type; }
		}
		
		public string Target {
			get { return _target; }
		}
		
		public bool IsTargetExternal {
			get { return _isTargetExternal; }
		}
		
		public string SourceUri {
			// Joins the owner's part URI and the relationship id with PacketHelper.PathSeparator.
			get { return _owner.PartUri + PacketHelper.PathSeparator + Id; }
		}

		public Package Package {
			get { return _owner.Package; }
		}
		
		public Part SourcePart {
			get { return _owner as Part; }
		}

		public Part TargetPart {
			get {
				
				if (IsTargetExternal)
					return null;

				// Internal targets are stored relative to the owner. The lookup key is therefore
				// the target resolved to an absolute path against the owner's ContainerPath.
				if (_targetPart == null)
					Package.PartCollection.TryGetValue(MakeKey(_owner.ContainerPath, Target, IsTargetExternal), out _targetPart);

				return _targetPart;
			}
		}
		
		internal string Key {
			get { return MakeKey(_owner.ContainerPath, Type, Target, IsTargetExternal); }
		}
				
		internal static string MakeKey(string sourcePartName, string type, string target, bool isTargetExternal) {
			
			// For type "T", owner "/ppt/slides/slide1.xml" and internal target
			// "../media/image1.png", the key is "T!/ppt/media/image1.png!internal". Two relative
			// spellings of the same target therefore produce the same key.
			return type + '!' + MakeKey(sourcePartName, target, isTargetExternal) + '!' + ((isTargetExternal) ? "External" : "internal");
		}
		
		static string MakeKey(string sourcePartName, string target, bool isTargetExternal) {
			
			// External targets are used as given, with no path resolution.
			if (isTargetExternal)
				return target;

			return PartNameHelper.MakeAbsolutePath(sourcePartName, target);
		}
		
		public override string ToString() {
			
			return String.Format(CultureInfo.CurrentCulture, "Id={0}, Type={1}, Target={2}, IsTargetExternal={3}", new Object[] { Id, Type, Target, IsTargetExternal });
		}
	}

	internal sealed class RelationshipCollection : NameValueCollection<string, Relationship> {
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly Owner Owner;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly Func<Relationship, string> _getKeyFunc;
		
		/// <summary>
		/// Logical packages compare keys ordinally; all other packages ignore case.
		/// </summary>
		internal RelationshipCollection(Owner owner) : base((owner.Package.IsLogical) ?  StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase) {
			
			Owner = owner;
			
			// Non-logical packages key by Relationship.Key, so identity is type plus resolved
			// target plus mode. Logical packages key by Id.
			_getKeyFunc = (!Owner.Package.IsLogical) ? (Func<Relationship, string>) (rel => rel.Key) : (Func<Relationship, string>) (rel => rel.Id);
		}
		
		public Relationship AddInternal(string type, Part target) {
			return AddInternal(null, type, target);
		}

		public Relationship AddInternal(string id, string type, Part target) {
			
			// The target is stored as a path relative to the owner's container, as it is written
			// to XML.
			return AddInternal(id, type, PartNameHelper.MakeRelativePath(Owner.ContainerPath, target.ContainerPath), false);
		}
		
		public Relationship AddExternal(string type, string target) {
			return AddInternal(null, type, target, true);
		}

		public Relationship AddExternal(string id, string type, string target) {
			return AddInternal(id, type, target, true);
		}

		Relationship AddInternal(string id, string type, string target, bool isTargetExternal) {
			
			Relationship relationship;
			
			// Looks up the composite key. When the collection is keyed by that key, adding the
			// same type and target again returns the existing relationship instead of a new one.
			if (!TryGetValue(Relationship.MakeKey(Owner.ContainerPath, type, target, isTargetExternal), out relationship)) {
				
				// Without an explicit id, one is generated from the count. With 2 items already
				// present the new id is "R3".
				Add(relationship = new Relationship(Owner, id ?? ("R" + (Count + 1)), type, target, isTargetExternal));
			}
			
			return relationship;
		}
		
		public IEnumerable<Relationship> Namespace(string type) {

			return this.Where(r => r.Type == type);
		}

		public Relationship SingleNamespace(string type) {
			
			// SingleOrDefault returns null when there is no match and throws when more than one
			// relationship has this type.
			return Namespace(type).SingleOrDefault();
		}
		
		protected override string GetKeyForItem(Relationship item) {
			
			return _getKeyFunc(item);
		}
		
		internal void ParseXmlRelationships(IOReadElement element) {
			
			// Any root other than Relationships in the relationships namespace is ignored, and
			// nothing is added.
			if (element.Name.Namespace != PacketNs.Relationships || (string) element.Name != "Relationships")
				return;
			
			using (var relationshipElements = element.Elements()) {
				
				while (relationshipElements.MoveNext()) {
					
					IOReadElement relationshipElement = relationshipElements.Current;
					
					// Child elements with another name or namespace are skipped.
					if (relationshipElement.Name.Namespace != PacketNs.Relationships || (string) relationshipElement.Name != "Relationship")
						continue;
					
					// Only a TargetMode equal to "External" marks the target as external. A
					// missing or different value gives an internal target.
					Add(new Relationship(Owner, relationshipElement.Attribute("Id"), relationshipElement.Attribute("Type"), relationshipElement.Attribute("Target"), relationshipElement.Attribute("TargetMode") == "External"));
				}
			}
		}
		
		internal void WriteXmlRelationships(IOWriteScope scope) {
			
			scope.Element("Relationships", PacketNs.Relationships, true);

			using (var r = scope.SubElement("Relationships", PacketNs.Relationships)) {
				
				foreach (Relationship relationship in this) {
					
					using (var s = scope.SubElement("Relationship")) {
						
						scope.Attribute("Id", relationship.Id);
						scope.Attribute("Type", relationship.Type);
						scope.Attribute("Target", relationship.Target);
						
						// TargetMode is written only for external targets, matching the internal
						// default that ParseXmlRelationships applies when the attribute is
						// missing.
						if (relationship.IsTargetExternal)
							scope.Attribute("TargetMode", "External");
					}
   				}
			}
		}
	}
}
