/*
 * Adapts one border of a TablePartBorderStyle to the line-format and fill interfaces used by the
 * formatting layer. Every read goes back to the owning style through GetLineFormatData keyed by
 * the border type, so the binding holds no line data of its own. Whole-value writes go to
 * SetLineFormatData, while dash-type, dash-stop and fill changes go through FormatCacheHelper with
 * this binding as the handle. GetFill, GetDashes and the four fill getters all return this same
 * object, so one binding serves as the source for the line, its dashes and every fill kind. Typed
 * fill reads cast the stored fill, giving null when it is of another kind.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Presentation.Tables
{
	using Collections;
	using DrawingML;

	/// <summary>
	/// Represents a set of line formatting properties of a table border part style.
	/// </summary>
	[DebuggerTypeProxy(typeof(CollectionDebugView))]
	public sealed partial class TablePartBorderStyle : IEnumerable<LineFormat>
	{
		internal sealed class BorderLineBinding : ILineFormat, FillFormatHandle<LineFormatData>, IFormatSource<LineFormatData>, IFillFormatCollection, FillFormatHandle<FillFormat2>, IFormatSource<FillFormat2>, ICellBorderSource, FillFormatHandle<SolidFillFormatData>, IFormatSource<SolidFillFormatData>, FillFormatHandle<PatternFillFormatData>, IFormatSource<PatternFillFormatData>, FillFormatHandle<GradientFillFormatData>, IFormatSource<GradientFillFormatData>, FillFormatHandle<PictureFillFormatData>, IFormatSource<PictureFillFormatData>
		{
			/// <summary>
			/// Owning style that every member reads and writes through; nothing is cached here, so
			/// a change made on the style is seen at the next read.
			/// </summary>
			private readonly TablePartBorderStyle style;
			/// <summary>
			/// Selects which border's entry in the style is used; GetInheritedColor also casts it
			/// to int to index GetBorderStyles, so its numeric values must line up with that
			/// array's order.
			/// </summary>
			private readonly TableCellBorderType borderType;

			/// <summary>
			/// Both values are stored as given with no null check, so a null style fails only when
			/// a member first reaches the style.
			/// </summary>
			internal BorderLineBinding(TablePartBorderStyle style, TableCellBorderType borderType)
			{
				this.style = style;
				this.borderType = borderType;
			}

			/// <summary>
			/// May return null when the border has no line data; the dash and fill readers below
			/// check for this before touching Dashes or Fill.
			/// </summary>
			private LineFormatData GetLineFormat()
			{
				return style.GetLineFormatData(borderType);
			}

			private void SetLineFormat(LineFormatData value)
			{
				style.SetLineFormatData(borderType, value);
			}

			IFillFormatCollection ILineFormat.GetFill()
			{
				return this;
			}

			IDashAccessors ILineFormat.GetDashes()
			{
				return this;
			}

			LineFormatData IFormatSource<LineFormatData>.GetValue()
			{
				return GetLineFormat();
			}

			void IFormatSource<LineFormatData>.SetValue(LineFormatData value)
			{
				SetLineFormat(value);
			}

			/// <summary>
			/// Yields exactly one item, the current line data for this border, even when that item
			/// is null.
			/// </summary>
			IEnumerable<LineFormatData> FillFormatHandle<LineFormatData>.Enumerate()
			{
				yield return style.GetLineFormatData(borderType);
			}

			/// <summary>
			/// False for the line data itself, whereas the dash-stop and fill handles of this
			/// object return true; dashes and fill are read out of the line data, and the line data
			/// is what the style stores per border.
			/// </summary>
			bool FillFormatHandle<LineFormatData>.IsNested()
			{
				return false;
			}

			/// <summary>
			/// No handle of this binding supplies a filter.
			/// </summary>
			IBindingFilter<LineFormatData> FillFormatHandle<LineFormatData>.GetFilter()
			{
				return null;
			}

			void FillFormatHandle<LineFormatData>.Update(LineFormatData value)
			{
				// Passes this binding, which is also the IFormatSource for LineFormatData, so the
				// helper reaches this border's line data through GetValue and SetValue above.
				FormatCacheHelper.Update<LineFormatData>(this, value);
			}

			void FillFormatHandle<LineFormatData>.Update<TValue>(System.Action<LineFormatData, TValue> setter, TValue value)
			{
				FormatCacheHelper.Update<LineFormatData, TValue>(this, setter, value);
			}

			void IDashAccessors.SetDashType(DashStyle3? value)
			{
				// The dash type is changed through the LineFormatData.DashTypeSet setter rather
				// than by writing into the stored object directly.
				FormatCacheHelper.Update<LineFormatData, DashStyle3?>(this, LineFormatData.DashTypeSet, value);
			}

			IBoundList<DashStop> IFormatSource<IBoundList<DashStop>>.GetValue()
			{
				LineFormatData lineFormatData = GetLineFormat();
				// A border with no line data reports no dash stops instead of throwing.
				if (lineFormatData == null)
				{
					return null;
				}
				return lineFormatData.Dashes;
			}

			void IFormatSource<IBoundList<DashStop>>.SetValue(IBoundList<DashStop> value)
			{
				// Dash stops are replaced through the DashesSet setter, in the same way as the
				// dash type.
				FormatCacheHelper.Update<LineFormatData, IBoundList<DashStop>>(this, LineFormatData.DashesSet, value);
			}

			bool FillFormatHandle<IBoundList<DashStop>>.IsNested()
			{
				return true;
			}

			IBindingFilter<IBoundList<DashStop>> FillFormatHandle<IBoundList<DashStop>>.GetFilter()
			{
				return null;
			}

			void FillFormatHandle<IBoundList<DashStop>>.Update(IBoundList<DashStop> value)
			{
				FormatCacheHelper.Update<IBoundList<DashStop>>(this, value);
			}

			void FillFormatHandle<IBoundList<DashStop>>.Update<TValue>(System.Action<IBoundList<DashStop>, TValue> setter, TValue value)
			{
				FormatCacheHelper.Update<IBoundList<DashStop>, TValue>(this, setter, value);
			}

			FillFormatHandle<SolidFillFormatData> IFillFormatCollection.GetSolidFill()
			{
				return this;
			}

			FillFormatHandle<PatternFillFormatData> IFillFormatCollection.GetPatternFill()
			{
				return this;
			}

			FillFormatHandle<GradientFillFormatData> IFillFormatCollection.GetGradientFill()
			{
				return this;
			}

			FillFormatHandle<PictureFillFormatData> IFillFormatCollection.GetPictureFill()
			{
				return this;
			}

			internal FillFormat2 GetFill2()
			{
				LineFormatData lineFormatData = GetLineFormat();
				// Same null guard as for dashes: no line data means no fill.
				if (lineFormatData == null)
				{
					return null;
				}
				return lineFormatData.Fill;
			}

			internal void SetFill(FillFormat2 value)
			{
				// Common target of every typed SetValue below, so storing a solid, pattern,
				// gradient or picture fill replaces whatever fill kind was in the Fill slot.
				FormatCacheHelper.Update<LineFormatData, FillFormat2>(this, LineFormatData.FillSet, value);
			}

			FillFormat2 IFormatSource<FillFormat2>.GetValue()
			{
				return GetFill2();
			}

			void IFormatSource<FillFormat2>.SetValue(FillFormat2 value)
			{
				SetFill(value);
			}

			SolidFillFormatData IFormatSource<SolidFillFormatData>.GetValue()
			{
				// If the stored fill is a SolidFillFormatData, only this getter returns it; the
				// pattern, gradient and picture getters get null from their casts.
				return GetFill2() as SolidFillFormatData;
			}

			void IFormatSource<SolidFillFormatData>.SetValue(SolidFillFormatData value)
			{
				SetFill(value);
			}

			PatternFillFormatData IFormatSource<PatternFillFormatData>.GetValue()
			{
				return GetFill2() as PatternFillFormatData;
			}

			void IFormatSource<PatternFillFormatData>.SetValue(PatternFillFormatData value)
			{
				SetFill(value);
			}

			GradientFillFormatData IFormatSource<GradientFillFormatData>.GetValue()
			{
				return GetFill2() as GradientFillFormatData;
			}

			void IFormatSource<GradientFillFormatData>.SetValue(GradientFillFormatData value)
			{
				SetFill(value);
			}

			PictureFillFormatData IFormatSource<PictureFillFormatData>.GetValue()
			{
				return GetFill2() as PictureFillFormatData;
			}

			void IFormatSource<PictureFillFormatData>.SetValue(PictureFillFormatData value)
			{
				SetFill(value);
			}

			bool FillFormatHandle<FillFormat2>.IsNested()
			{
				return true;
			}

			bool FillFormatHandle<SolidFillFormatData>.IsNested()
			{
				return true;
			}

			bool FillFormatHandle<PatternFillFormatData>.IsNested()
			{
				return true;
			}

			bool FillFormatHandle<GradientFillFormatData>.IsNested()
			{
				return true;
			}

			bool FillFormatHandle<PictureFillFormatData>.IsNested()
			{
				return true;
			}

			IBindingFilter<FillFormat2> FillFormatHandle<FillFormat2>.GetFilter()
			{
				return null;
			}

			IBindingFilter<SolidFillFormatData> FillFormatHandle<SolidFillFormatData>.GetFilter()
			{
				return null;
			}

			IBindingFilter<PatternFillFormatData> FillFormatHandle<PatternFillFormatData>.GetFilter()
			{
				return null;
			}

			IBindingFilter<GradientFillFormatData> FillFormatHandle<GradientFillFormatData>.GetFilter()
			{
				return null;
			}

			IBindingFilter<PictureFillFormatData> FillFormatHandle<PictureFillFormatData>.GetFilter()
			{
				return null;
			}

			void FillFormatHandle<FillFormat2>.Update(FillFormat2 value)
			{
				// Each typed fill handle forwards to FormatCacheHelper with its own type argument;
				// the matching IFormatSource getter and setter above supply the value.
				FormatCacheHelper.Update<FillFormat2>(this, value);
			}

			void FillFormatHandle<SolidFillFormatData>.Update(SolidFillFormatData value)
			{
				FormatCacheHelper.Update<SolidFillFormatData>(this, value);
			}

			void FillFormatHandle<PatternFillFormatData>.Update(PatternFillFormatData value)
			{
				FormatCacheHelper.Update<PatternFillFormatData>(this, value);
			}

			void FillFormatHandle<GradientFillFormatData>.Update(GradientFillFormatData value)
			{
				FormatCacheHelper.Update<GradientFillFormatData>(this, value);
			}

			void FillFormatHandle<PictureFillFormatData>.Update(PictureFillFormatData value)
			{
				FormatCacheHelper.Update<PictureFillFormatData>(this, value);
			}

			TValue FillFormatHandle<FillFormat2>.Read<TValue>(System.Func<FillFormat2, TValue> getter)
			{
				return default(TValue);
			}

			void FillFormatHandle<FillFormat2>.Update<TValue>(System.Action<FillFormat2, TValue> setter, TValue value)
			{
			}

			void FillFormatHandle<SolidFillFormatData>.Update<TValue>(System.Action<SolidFillFormatData, TValue> setter, TValue value)
			{
				FormatCacheHelper.Update<SolidFillFormatData, TValue>(this, setter, value);
			}

			void FillFormatHandle<PatternFillFormatData>.Update<TValue>(System.Action<PatternFillFormatData, TValue> setter, TValue value)
			{
				FormatCacheHelper.Update<PatternFillFormatData, TValue>(this, setter, value);
			}

			void FillFormatHandle<GradientFillFormatData>.Update<TValue>(System.Action<GradientFillFormatData, TValue> setter, TValue value)
			{
				FormatCacheHelper.Update<GradientFillFormatData, TValue>(this, setter, value);
			}

			void FillFormatHandle<PictureFillFormatData>.Update<TValue>(System.Action<PictureFillFormatData, TValue> setter, TValue value)
			{
				FormatCacheHelper.Update<PictureFillFormatData, TValue>(this, setter, value);
			}

			ColorBase ICellBorderSource.GetSchemeColor(ColorSchemeValue value)
			{
				// Scheme colors are built by BorderFactory from the value alone, without reference
				// to the style or border type.
				return BorderFactory.CreateColor(value);
			}

			ColorBase ICellBorderSource.GetInheritedColor()
			{
				// Reads entry (int)borderType of GetBorderStyles; when that entry is null, the
				// null-conditional call returns null rather than throwing.
				return style.GetBorderStyles()[(int)borderType]?.GetColor();
			}
		}
	}
}
