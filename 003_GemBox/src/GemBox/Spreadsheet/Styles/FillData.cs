using System;
using System.Diagnostics;

namespace GemBox.Spreadsheet.Styles
{
	/// <summary>
	/// Provides information about cell's fill.
	/// </summary>
	internal sealed class FillData : FormatData<FillData>
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ItemFillData item;

		#endregion

		#region Constructors

		/// <exclude/>
		public FillData() { }

		private FillData(FillData source)
		{
			// The item is cloned rather than shared, so changing the copy's item leaves the
			// source's item unchanged.
			this.item = CloneField(source.item);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the object that describes fill.
		/// </summary>
		public ItemFillData Item { get { return this.item; } set { this.SetValue(ref this.item, value); } }

		/// <summary>
		/// Gets the item fill type.
		/// </summary>
		public ItemFillType? ItemFillType { get { return this.item == null ? (ItemFillType?) null : this.item.FillType; } }

		#endregion

		#region (Protected) Methods

		/// <exclude/>
		protected override void FreezeMutableFields()
		{
			// The item is the only mutable field; freezing it keeps a frozen fill from being
			// changed through its item.
			FreezeField(this.item);
		}

		#endregion

		#region (Public) Methods

		/// <exclude/>
		public override FillData Clone()
		{
			return new FillData(this);
		}

		/// <exclude/>
		protected override bool StructuralEquals(FillData other)
		{
			// Two fills are equal when their items are equal; two null items count as equal.
			return RuntimeHelper.Equals(item, other.item);
		}

		/// <exclude/>
		protected override void AddHashCodes(ref HashCode hashCode)
		{
			// A null item hashes as zero, which keeps the hash consistent with equality for two
			// null items.
			hashCode.Add(item != null ? item.GetHashCode() : 0);
		}

		/// <exclude/>
		public override string ToString()
		{
			return RuntimeHelper.ToString(
				"ItemFillType", ItemFillType,
				"Item", item
			);
		}

		#endregion
	}
}
