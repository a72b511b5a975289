/*
 * Models an EMF record with no fields of its own beyond what the base record holds. Create builds
 * it from type and length alone, and Accept has the visitor write the header and then skip.
 * Equality, hashing and cloning defer to the base record, since this type adds no state to compare
 * or copy.
 */
using System;
using System.IO;
using System.Text;
using GemBox.Document.Serialization.External.Emf.Enums;

namespace GemBox.Document.Serialization.External.Emf.Records
{
	internal sealed class EmfInvSetVirtResExtRecord : EmfRecordBase
	{
		#region Constructors (2)

		private EmfInvSetVirtResExtRecord(EmfRecordType type, uint length) : base(type, length)
		{
		}

		protected EmfInvSetVirtResExtRecord(EmfInvSetVirtResExtRecord record) : base(record)
		{
		}

		#endregion
		#region Functions (1)

		/// <exclude/>
		public static EmfInvSetVirtResExtRecord Create(Stream stream, EmfRecordType type, uint length)
		{
			// The stream argument goes unused, so no payload is read when the record is created.
			return new EmfInvSetVirtResExtRecord(type, length);
		}

		#endregion
		#region Overrides (8)

		/// <exclude/>
		protected override Type RuntimeType()
		{
			return typeof(EmfInvSetVirtResExtRecord);
		}

		/// <exclude/>
		public override void Accept(IEmfVisitor visitor)
		{
			visitor.WriteHeader().Skip();
		}

		/// <exclude/>
		public override string ToString()
		{
			var result = new StringBuilder("{EmrInvSetVirtResExt");

			// A space is added only when the base wrote members, so a record with none prints as
			// "{EmrInvSetVirtResExt}".
			if (AppendMembers(result))
				result.Append(' ');

			result.Append('}');
			return result.ToString();
		}

		/// <exclude/>
		protected override bool AppendMembers(StringBuilder sb)
		{
			return base.AppendMembers(sb);
		}

		/// <exclude/>
		public static bool operator !=(EmfInvSetVirtResExtRecord left, EmfInvSetVirtResExtRecord right)
		{
			return !(left == right);
		}

		/// <exclude/>
		public static bool operator ==(EmfInvSetVirtResExtRecord left, EmfInvSetVirtResExtRecord right)
		{
			// The null check on the left operand makes null == null true and null == record false
			// without calling Equals.
			return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
		}

		/// <exclude/>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <exclude/>
		public override bool Equals(object obj)
		{
			return Equals(obj as EmfInvSetVirtResExtRecord);
		}

		/// <exclude/>
		public sealed override bool Equals(EmfRecordBase other)
		{
			// Routes through Equals(object) so that a base-typed argument gets the same type check
			// as any other object.
			return Equals((object)other);
		}

		/// <exclude/>
		public bool Equals(EmfInvSetVirtResExtRecord other)
		{
			return ReferenceEquals(this, other) || base.Equals(other);
		}

		/// <exclude/>
		public override EmfRecordBase Clone()
		{
			return new EmfInvSetVirtResExtRecord(this);
		}

		#endregion
	}
}
