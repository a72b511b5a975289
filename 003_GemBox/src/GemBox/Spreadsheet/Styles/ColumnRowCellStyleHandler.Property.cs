/*
 * Routes each public style read and write defined here either to a separate base handler, when one
 * is supplied, or to the inherited implementation. It also defines the internal border layer, in
 * which a side's border depends on the neighbouring handler. The Direct members read and write
 * only this handler's stored values. The sealed internal overrides resolve each side against the
 * neighbour's facing side on reads, and clear that facing side on writes. As a result, a newly set
 * border is what later reads return.
 */
using System;
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet.Styles
{
	/// <exclude/>
	internal abstract partial class ColumnRowCellStyleHandler
	{
		#region (Public) Properties

		public override bool IsDefaultFont { get { var baseHandler = this.BaseHandler; return baseHandler == null ? base.IsDefaultFont : baseHandler.IsDefaultFont; } }

		public sealed override bool IsDefault { get { var baseHandler = this.BaseHandler; return baseHandler == null ? base.IsDefault : baseHandler.IsDefault; } }

		#endregion

		#region (Public) Methods

		/// <summary>
		/// Every public member here routes the same way. BaseHandler is read once into a local, so
		/// the null check and the call use the same value. With no base handler, the inherited
		/// AbstractStyleHandler implementation runs on this handler.
		/// </summary>
		public sealed override CellFormatData GetCellFormat()
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetCellFormat() : baseHandler.GetCellFormat();
		}

		/// <summary>
		/// When a base handler is present, the write goes only to that handler, and
		/// base.SetCellFormat is not called.
		/// </summary>
		public sealed override void SetCellFormat(CellFormatData value)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetCellFormat(value);
			else
				base.SetCellFormat(value);
		}

		/// <summary>
		/// The flags travel unchanged to whichever target is chosen.
		/// </summary>
		public sealed override void SetCellFormat(CellFormatData value, CellFormatFlags flags)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetCellFormat(value, flags);
			else
				base.SetCellFormat(value, flags);
		}

		/// <summary>
		/// The selector is handed on unchanged. When a base handler exists, the selector is applied
		/// to that handler's format, not to this one's.
		/// </summary>
		public sealed override TValue GetCellFormat<TValue>(Converter<CellFormatData, TValue> selector)
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetCellFormat<TValue>(selector) : baseHandler.GetCellFormat<TValue>(selector);
		}

		public sealed override void SetCellFormat(Action<CellFormatData> action)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetCellFormat(action);
			else
				base.SetCellFormat(action);
		}

		public sealed override NumberData GetNumber()
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetNumber() : baseHandler.GetNumber();
		}

		public sealed override void SetNumber(NumberData value)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetNumber(value);
			else
				base.SetNumber(value);
		}

		public sealed override TValue GetNumber<TValue>(Converter<NumberData, TValue> selector)
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetNumber<TValue>(selector) : baseHandler.GetNumber<TValue>(selector);
		}

		public sealed override void SetNumber(Action<NumberData> action)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetNumber(action);
			else
				base.SetNumber(action);
		}

		public sealed override AlignmentData GetAlignment()
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetAlignment() : baseHandler.GetAlignment();
		}

		public sealed override void SetAlignment(AlignmentData value)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetAlignment(value);
			else
				base.SetAlignment(value);
		}

		public sealed override TValue GetAlignment<TValue>(Converter<AlignmentData, TValue> selector)
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetAlignment<TValue>(selector) : baseHandler.GetAlignment<TValue>(selector);
		}

		public sealed override void SetAlignment(Action<AlignmentData> action)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetAlignment(action);
			else
				base.SetAlignment(action);
		}

		public sealed override FontData GetFont()
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetFont() : baseHandler.GetFont();
		}

		public sealed override void SetFont(FontData value)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetFont(value);
			else
				base.SetFont(value);
		}

		public sealed override TValue GetFont<TValue>(Converter<FontData, TValue> selector)
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetFont<TValue>(selector) : baseHandler.GetFont<TValue>(selector);
		}

		public sealed override void SetFont(Action<FontData> action)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetFont(action);
			else
				base.SetFont(action);
		}

		/// <summary>
		/// Border reads and writes follow the same routing. Neighbour resolution happens only in
		/// the internal overrides further down, not in these public forwarders.
		/// </summary>
		public sealed override BorderData GetBorder()
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetBorder() : baseHandler.GetBorder();
		}

		public sealed override void SetBorder(BorderData value)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetBorder(value);
			else
				base.SetBorder(value);
		}

		public sealed override SingleBorderData? GetBorder(IndividualBorder selector)
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetBorder(selector) : baseHandler.GetBorder(selector);
		}

		/// <summary>
		/// Unlike most of the forwarders here, this override is not sealed, so a derived handler
		/// may replace it.
		/// </summary>
		public override SingleBorderData? GetBorderUnresolved(IndividualBorder selector)
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetBorderUnresolved(selector) : baseHandler.GetBorderUnresolved(selector);
		}

		public sealed override void SetBorder(IndividualBorder selector, SingleBorderData? value)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetBorder(selector, value);
			else
				base.SetBorder(selector, value);
		}

		/// <summary>
		/// MultipleBorders lets one call set several sides to the same value.
		/// </summary>
		public sealed override void SetBorder(MultipleBorders selector, SingleBorderData? value)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetBorder(selector, value);
			else
				base.SetBorder(selector, value);
		}

		public sealed override FillData GetFill()
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetFill() : baseHandler.GetFill();
		}

		public sealed override void SetFill(FillData value)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetFill(value);
			else
				base.SetFill(value);
		}

		public sealed override TValue GetFill<TValue>(Converter<FillData, TValue> selector)
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetFill<TValue>(selector) : baseHandler.GetFill<TValue>(selector);
		}

		public sealed override void SetFill(Action<FillData> action)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetFill(action);
			else
				base.SetFill(action);
		}

		public sealed override ProtectionData GetProtection()
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetProtection() : baseHandler.GetProtection();
		}

		public sealed override void SetProtection(ProtectionData value)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetProtection(value);
			else
				base.SetProtection(value);
		}

		public sealed override TValue GetProtection<TValue>(Converter<ProtectionData, TValue> selector)
		{
			var baseHandler = this.BaseHandler;
			return baseHandler == null ? base.GetProtection<TValue>(selector) : baseHandler.GetProtection<TValue>(selector);
		}

		public sealed override void SetProtection(Action<ProtectionData> action)
		{
			var baseHandler = this.BaseHandler;
			if (baseHandler != null)
				baseHandler.SetProtection(action);
			else
				base.SetProtection(action);
		}

		#endregion

		#region (Internal) Properties

		/// <summary>
		/// The call to base.GetCellFormatInternal is non-virtual. It returns the stored format
		/// without the neighbour resolution done by this class's GetCellFormatInternal.
		/// </summary>
		internal CellFormatData GetCellFormatDirect() => base.GetCellFormatInternal();

		/// <summary>
		/// Virtual, so derived handlers can intercept direct stores. SetCellFormatInternal calls
		/// this before reapplying the border.
		/// </summary>
		internal virtual void SetCellFormatDirect(CellFormatData value)
		{
			base.SetCellFormatInternal(value);
		}

		/// <summary>
		/// The flags variant only stores through the base. Its caller, unlike the single-argument
		/// SetCellFormatInternal, does not clear neighbouring borders.
		/// </summary>
		internal virtual void SetCellFormatDirect(CellFormatData value, CellFormatFlags flags)
		{
			base.SetCellFormatInternal(value, flags);
		}

		/// <summary>
		/// Returns the resolved border if a neighbour wins any side, otherwise the stored border.
		/// GetBorderResolved returns null when no side changes.
		/// </summary>
		internal sealed override BorderData GetBorderInternal() => this.GetBorderResolved() ?? this.GetBorderDirect();

		/// <summary>
		/// The border is stored first, and then each neighbour's facing side is cleared. When this
		/// border is read back, the neighbour has nothing left that could outrank it.
		/// </summary>
		internal sealed override void SetBorderInternal(BorderData value)
		{
			this.SetBorderDirect(value);
			this.ClearNeighborBorderDirect(IndividualBorder.Left);
			this.ClearNeighborBorderDirect(IndividualBorder.Right);
			this.ClearNeighborBorderDirect(IndividualBorder.Top);
			this.ClearNeighborBorderDirect(IndividualBorder.Bottom);
		}

		/// <summary>
		/// Picks the stronger of this side and the neighbour's facing side. On a tie, or when both
		/// are null, this handler's value is kept.
		/// </summary>
		internal sealed override SingleBorderData? GetBorderInternal(IndividualBorder selector) => this.GetBorderResolved(this.GetBorderDirect(selector), this.GetNeighborBorderDirect(selector));

		/// <summary>
		/// Only the neighbour facing this side is cleared. For example, the neighbour returned for
		/// Top has its Bottom cleared.
		/// </summary>
		internal sealed override void SetBorderInternal(IndividualBorder selector, SingleBorderData? value)
		{
			this.SetBorderDirect(selector, value);
			this.ClearNeighborBorderDirect(selector);
		}

		internal sealed override void SetBorderInternal(MultipleBorders selector, SingleBorderData? value)
		{
			this.SetBorderDirect(selector, value);
			// Each of the Left, Right, Top and Bottom flags clears the matching neighbour side.
			// Any other bits in the selector cause no clearing.
			if ((selector & MultipleBorders.Left) != 0)
				this.ClearNeighborBorderDirect(IndividualBorder.Left);
			if ((selector & MultipleBorders.Right) != 0)
				this.ClearNeighborBorderDirect(IndividualBorder.Right);
			if ((selector & MultipleBorders.Top) != 0)
				this.ClearNeighborBorderDirect(IndividualBorder.Top);
			if ((selector & MultipleBorders.Bottom) != 0)
				this.ClearNeighborBorderDirect(IndividualBorder.Bottom);
		}

		#endregion

		#region (Internal) Methods

		/// <summary>
		/// These wrappers call the base implementations non-virtually, which gives the stored
		/// values that resolution and neighbour clearing work on. If the resolving overrides were
		/// used here instead, two neighbours resolving a shared edge would query each other without
		/// end.
		/// </summary>
		internal BorderData GetBorderDirect() => base.GetBorderInternal();

		internal void SetBorderDirect(BorderData value) => base.SetBorderInternal(value);

		internal SingleBorderData? GetBorderDirect(IndividualBorder selector) => base.GetBorderInternal(selector);

		internal void SetBorderDirect(IndividualBorder selector, SingleBorderData? value) => base.SetBorderInternal(selector, value);

		internal void SetBorderDirect(MultipleBorders selector, SingleBorderData? value) => base.SetBorderInternal(selector, value);

		#endregion
	}
}
