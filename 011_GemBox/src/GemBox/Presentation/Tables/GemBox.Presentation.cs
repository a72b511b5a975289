/*
 * Lets generic formatting code read and write one border of a table part's border style through a
 * set of line, dash, fill and color accessor interfaces. Each instance pairs the owning
 * TablePartBorderStyle with one TableCellBorderType. Line-format reads go to parent.wbv with that
 * type, and the direct line-format setter goes to parent.wbw. Dash, dash-type and fill writes pass
 * a static LineFormatData setter delegate to e.wzh. The fill getters all start from the line
 * format's Fill and narrow it by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox;
using GemBox.Collections;
using GemBox.DrawingML;
using GemBox.Presentation;

namespace GemBox.Presentation.Tables
{
	[DebuggerTypeProxy(typeof(CollectionDebugView))]
	public sealed partial class TablePartBorderStyle : IEnumerable<LineFormat>, IEnumerable
	{
		/// <summary>
		/// Holds only the parent and the border type and caches no line data, so each line-format
		/// read calls back into the parent and sees its current state.
		/// </summary>
		internal sealed class a : ql, fg<LineFormatData>, biy<LineFormatData>, hp, fg<hb>, biy<hb>, arg, fg<SolidFillFormatData>, biy<SolidFillFormatData>, fg<PatternFillFormatData>, biy<PatternFillFormatData>, fg<yt>, biy<yt>, fg<PictureFillFormatData>, biy<PictureFillFormatData>
		{
			private readonly TablePartBorderStyle parent;

			/// <summary>
			/// Selects which border of the parent this instance reads and writes; its integer value
			/// also indexes the array returned by parent.wbs.
			/// </summary>
			private readonly TableCellBorderType borderType;

			internal a(TablePartBorderStyle ab, TableCellBorderType @as)
			{
				parent = ab;
				borderType = @as;
			}

			/// <summary>
			/// Later callers guard this result with ?., so a missing line format gives null rather
			/// than an exception.
			/// </summary>
			private LineFormatData GetLineFormat()
			{
				return parent.wbv(borderType);
			}

			private void SetLineFormat(LineFormatData ab)
			{
				parent.wbw(borderType, ab);
			}

			/// <summary>
			/// Returning this lets the same object act as the fill view and the dash view of this
			/// border.
			/// </summary>
			hp ql.__n47bb13917de6506246fc46ab()
			{
				return this;
			}

			blz ql.__n81a447e91481fc1395d08ddf()
			{
				return this;
			}

			LineFormatData biy<LineFormatData>.__nd77ae90f346657c7f04cbd77()
			{
				return GetLineFormat();
			}

			void biy<LineFormatData>.__nbbaa622b19cb343753ae6e13(LineFormatData ab)
			{
				SetLineFormat(ab);
			}

			/// <summary>
			/// Yields exactly one item, the current line format, and yields it even when it is
			/// null.
			/// </summary>
			IEnumerable<LineFormatData> fg<LineFormatData>.__n55f387f2878ef31624147695()
			{
				yield return parent.wbv(borderType);
			}

			/// <summary>
			/// Returns false here, while the dash and fill variants of this member return true.
			/// </summary>
			bool fg<LineFormatData>.__n188631b8813a79518eb72d18()
			{
				return false;
			}

			agf<LineFormatData> fg<LineFormatData>.__ndf95ac163a7a15d4523cce1d()
			{
				return null;
			}

			void fg<LineFormatData>.__n3cf35715776295f8ee1894ba<TValue>(Action<LineFormatData, TValue> ab, TValue @as)
			{
				e.wzh(this, ab, @as);
			}

			/// <summary>
			/// The dash type is written by passing the static LineFormatData.DashTypeSet delegate
			/// and the value to e.wzh; no field is set on a fetched line format.
			/// </summary>
			void blz.__nac1184f90dff0e44f1dcb23b(LineFormatDataDashType? ab)
			{
				e.wzh<LineFormatData, LineFormatDataDashType?>(this, LineFormatData.DashTypeSet, ab);
			}

			nj<aim> biy<nj<aim>>.__nd77ae90f346657c7f04cbd77()
			{
				return GetLineFormat()?.Dashes;
			}

			void biy<nj<aim>>.__nbbaa622b19cb343753ae6e13(nj<aim> ab)
			{
				e.wzh<LineFormatData, nj<aim>>(this, LineFormatData.DashesSet, ab);
			}

			bool fg<nj<aim>>.__n188631b8813a79518eb72d18()
			{
				return true;
			}

			agf<nj<aim>> fg<nj<aim>>.__ndf95ac163a7a15d4523cce1d()
			{
				return null;
			}

			void fg<nj<aim>>.__n3cf35715776295f8ee1894ba<TValue>(Action<nj<aim>, TValue> ab, TValue @as)
			{
				e.wzh<nj<aim>, TValue>(this, ab, @as);
			}

			fg<SolidFillFormatData> hp.__n45d3f740a659a0e636325422()
			{
				return this;
			}

			fg<PatternFillFormatData> hp.__n3ad1d09bc7f4d478cf11b9ae()
			{
				return this;
			}

			fg<yt> hp.__nfffc5c9d103def52ff09db69()
			{
				return this;
			}

			fg<PictureFillFormatData> hp.__n7df2a9551595bc76051e084d()
			{
				return this;
			}

			/// <summary>
			/// Returns null both when no line format exists and when the line format has no fill.
			/// </summary>
			internal hb GetFill()
			{
				return GetLineFormat()?.Fill;
			}

			/// <summary>
			/// Every typed fill setter below funnels into this one, so a fill of any subtype goes
			/// through the same FillSet delegate.
			/// </summary>
			internal void SetFill(hb ab)
			{
				e.wzh<LineFormatData, hb>(this, LineFormatData.FillSet, ab);
			}

			hb biy<hb>.__nd77ae90f346657c7f04cbd77()
			{
				return GetFill();
			}

			void biy<hb>.__nbbaa622b19cb343753ae6e13(hb ab)
			{
				SetFill(ab);
			}

			/// <summary>
			/// The (object) cast lets as narrow the fill to one subtype. For example, when the
			/// current fill is a SolidFillFormatData this getter returns it, while the pattern,
			/// picture and yt getters return null.
			/// </summary>
			SolidFillFormatData biy<SolidFillFormatData>.__nd77ae90f346657c7f04cbd77()
			{
				return (object)GetFill() as SolidFillFormatData;
			}

			void biy<SolidFillFormatData>.__nbbaa622b19cb343753ae6e13(SolidFillFormatData ab)
			{
				SetFill(ab);
			}

			PatternFillFormatData biy<PatternFillFormatData>.__nd77ae90f346657c7f04cbd77()
			{
				return (object)GetFill() as PatternFillFormatData;
			}

			void biy<PatternFillFormatData>.__nbbaa622b19cb343753ae6e13(PatternFillFormatData ab)
			{
				SetFill(ab);
			}

			yt biy<yt>.__nd77ae90f346657c7f04cbd77()
			{
				return (object)GetFill() as yt;
			}

			void biy<yt>.__nbbaa622b19cb343753ae6e13(yt ab)
			{
				SetFill(ab);
			}

			PictureFillFormatData biy<PictureFillFormatData>.__nd77ae90f346657c7f04cbd77()
			{
				return (object)GetFill() as PictureFillFormatData;
			}

			void biy<PictureFillFormatData>.__nbbaa622b19cb343753ae6e13(PictureFillFormatData ab)
			{
				SetFill(ab);
			}

			bool fg<hb>.__n188631b8813a79518eb72d18()
			{
				return true;
			}

			bool fg<SolidFillFormatData>.__n188631b8813a79518eb72d18()
			{
				return true;
			}

			bool fg<PatternFillFormatData>.__n188631b8813a79518eb72d18()
			{
				return true;
			}

			bool fg<yt>.__n188631b8813a79518eb72d18()
			{
				return true;
			}

			bool fg<PictureFillFormatData>.__n188631b8813a79518eb72d18()
			{
				return true;
			}

			agf<hb> fg<hb>.__ndf95ac163a7a15d4523cce1d()
			{
				return null;
			}

			agf<SolidFillFormatData> fg<SolidFillFormatData>.__ndf95ac163a7a15d4523cce1d()
			{
				return null;
			}

			agf<PatternFillFormatData> fg<PatternFillFormatData>.__ndf95ac163a7a15d4523cce1d()
			{
				return null;
			}

			agf<yt> fg<yt>.__ndf95ac163a7a15d4523cce1d()
			{
				return null;
			}

			agf<PictureFillFormatData> fg<PictureFillFormatData>.__ndf95ac163a7a15d4523cce1d()
			{
				return null;
			}

			/// <summary>
			/// Returns default(TValue) without calling ab: null for a reference type, 0 for int.
			/// </summary>
			TValue fg<hb>.__n36a7d14c74dc0d4079013d0a<TValue>(Func<hb, TValue> ab)
			{
				return default(TValue);
			}

			void fg<hb>.__n3cf35715776295f8ee1894ba<TValue>(Action<hb, TValue> ab, TValue @as)
			{
			}

			void fg<SolidFillFormatData>.__n3cf35715776295f8ee1894ba<TValue>(Action<SolidFillFormatData, TValue> ab, TValue @as)
			{
				e.wzh<SolidFillFormatData, TValue>(this, ab, @as);
			}

			void fg<PatternFillFormatData>.__n3cf35715776295f8ee1894ba<TValue>(Action<PatternFillFormatData, TValue> ab, TValue @as)
			{
				e.wzh<PatternFillFormatData, TValue>(this, ab, @as);
			}

			void fg<yt>.__n3cf35715776295f8ee1894ba<TValue>(Action<yt, TValue> ab, TValue @as)
			{
				e.wzh<yt, TValue>(this, ab, @as);
			}

			void fg<PictureFillFormatData>.__n3cf35715776295f8ee1894ba<TValue>(Action<PictureFillFormatData, TValue> ab, TValue @as)
			{
				e.wzh<PictureFillFormatData, TValue>(this, ab, @as);
			}

			/// <summary>
			/// Resolves a named color through u.xqv, using neither the parent nor the border type.
			/// </summary>
			ahu arg.__ncf1025d0ee4736b136499229(ColorDataName ab)
			{
				return u.xqv(ab);
			}

			ahu arg.__n2037da12c1ff1e8a63358ca7()
			{
				// Indexes parent.wbs by the numeric value of borderType, so a border type whose
				// value is 2 reads the third slot. An empty slot gives null instead of calling
				// hen.
				return parent.wbs()[(int)borderType]?.hen();
			}
		}
	}
}
