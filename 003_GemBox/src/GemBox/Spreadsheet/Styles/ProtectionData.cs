/*
 * Holds two three-state protection flags, locked and hidden. Clone, StructuralEquals and
 * AddHashCodes each cover exactly these two fields, so any new field must be added to all three.
 */
using System;
using System.Diagnostics;

namespace GemBox.Spreadsheet.Styles
{
	internal sealed class ProtectionData : FormatData<ProtectionData>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? locked;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? hidden;

		public ProtectionData()
		{
		}

		/// <summary>
		/// Used only by Clone. Both fields are nullable value types, so the copy shares no state
		/// with its source.
		/// </summary>
		private ProtectionData(ProtectionData source)
		{
			this.locked = source.locked;
			this.hidden = source.hidden;
		}

		public bool? Locked
		{
			get => this.locked;
			set => this.SetValue(ref this.locked, value);
		}

		public bool? Hidden
		{
			get => this.hidden;
			set => this.SetValue(ref this.hidden, value);
		}

		public override ProtectionData Clone()
			=> new ProtectionData(this);

		/// <summary>
		/// Lifted equality: null equals only null, so an unset flag never matches false.
		/// </summary>
		protected override bool StructuralEquals(ProtectionData other)
			=> this.locked == other.locked && this.hidden == other.hidden;

		protected override void AddHashCodes(ref HashCode hashCode)
		{
			hashCode.Add(this.locked.GetHashCode());
			hashCode.Add(this.hidden.GetHashCode());
		}

		public override string ToString()
			=> RuntimeHelper.ToString(new object[] { nameof(this.Locked), this.locked, nameof(this.Hidden), this.hidden });
	}
}
