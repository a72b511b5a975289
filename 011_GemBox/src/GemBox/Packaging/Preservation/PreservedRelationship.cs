/*
 * Holds one relationship read for preservation. The type of TargetId decides its kind: a string is
 * an external URI, and a PreservedPart is an internal target. For any other value IsTargetExternal
 * is false and both TargetUri and TargetPart are null.
 */
using System;
using GemBox.Packaging;

namespace GemBox.Packaging.Preservation {
	internal sealed class PreservedRelationship {
		
		readonly string _id;
		readonly string _type;
		readonly object _targetId;

		public PreservedRelationship(string id, string type, object targetId) {
			
			_id = id;
			_type = type;
			_targetId = targetId;
		}

		public string Id {
			get { return _id; }
		}

		public string Type {
			get { return _type; }
		}

		public object TargetId {
			get { return _targetId; }
		}

		public bool IsTargetExternal {
			get { return TargetId is string; }
		}

		public string TargetUri {
			get { return TargetId as string; }
		}

		public PreservedPart TargetPart {
			get { return TargetId as PreservedPart; }
		}
	}
}
