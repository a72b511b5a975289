/*
 * Wraps a single border slot of a table part style so the shared line, dash, fill and color
 * interfaces can read and edit it. Line reads go to the owning TablePartBorderStyle's GetLine with
 * the stored border type, and line writes go to its SetLine. Fill and dash writes go through
 * DataPropertyHelper with this instance as the line property, so they change that slot's line.
 * Unlike a cell border, the data collection holds only the slot's own line, with no fallback, and
 * colors are resolved through ColorHelper rather than through a cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;
using GemBox.DrawingML;

namespace GemBox.Presentation.Tables
{
	/// <summary>
	/// Specifies how table cell borders are defined.
	/// </summary>
	[DebuggerTypeProxy(typeof(CollectionDebugView))]
	public sealed partial class TablePartBorderStyle : IEnumerable, IEnumerable<LineFormat>
	{
		/// <summary>
		/// Keeps no line data of its own; each access looks up the owner's current line for
		/// borderType, so a line replaced through SetLine is seen by later reads.
		/// </summary>
		internal sealed class BorderLine : IDataProperty<IFillFormatData>, IDataAccessor<IFillFormatData>, IDataProperty<LineFormatData>, IDataAccessor<LineFormatData>, IDataProperty<GradientFillFormatData>, IDataProperty<SolidFillFormatData>, IDataProperty<PatternFillFormatData>, IDataProperty<PictureFillFormatData>, IDataAccessor<PictureFillFormatData>, IDataAccessor<SolidFillFormatData>, IDataAccessor<PatternFillFormatData>, IDataAccessor<GradientFillFormatData>, IColorContainer, IFillableProperty, ILineProperty
		{
			internal BorderLine(TablePartBorderStyle owner, TableCellBorderType borderType)
			{
				this.owner = owner;
				this.borderType = borderType;
			}
			/// <summary>
			/// May return null when the slot is empty; the dash and fill getters below then return
			/// null as well.
			/// </summary>
			private LineFormatData GetLine()
			{
				return this.owner.GetLine(this.borderType);
			}
			private void SetLine(LineFormatData line)
			{
				this.owner.SetLine(this.borderType, line);
			}
			IFillableProperty ILineProperty.GetFillProperty()
			{
				return this;
			}
			ILineFormatProvider ILineProperty.GetLineFormatProvider()
			{
				return this;
			}
			LineFormatData IDataAccessor<LineFormatData>.GetData()
			{
				return this.GetLine();
			}
			void IDataAccessor<LineFormatData>.SetData(LineFormatData value)
			{
				this.SetLine(value);
			}
			/// <summary>
			/// Yields exactly one item, the slot's current line, which may be null. A part style
			/// has no cell or table context to fall back on, even though UseSingleData returns
			/// false.
			/// </summary>
			IEnumerable<LineFormatData> IDataProperty<LineFormatData>.GetDataCollection()
			{
				yield return this.owner.GetLine(this.borderType);
			}
			Boolean IDataProperty<LineFormatData>.UseSingleData()
			{
				return false;
			}
			ChangeTracker<LineFormatData> IDataProperty<LineFormatData>.GetChangeTracker()
			{
				return null;
			}
			void IDataProperty<LineFormatData>.OnDataPropertyChanged<TValue>(Action<LineFormatData, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<LineFormatData, TValue>(this, setLineProperty, value);
			}
			void ILineFormatProvider.SetDashType(LineFormatDataDashType? dashType)
			{
				DataPropertyHelper.SetValue<LineFormatData, LineFormatDataDashType?>(this, LineFormatData.DashTypeSet, dashType);
			}
			OpenXmlUnion<LineFormatDataDashes> IDataAccessor<OpenXmlUnion<LineFormatDataDashes>>.GetData()
			{
				return this.GetLine()?.Dashes;
			}
			void IDataAccessor<OpenXmlUnion<LineFormatDataDashes>>.SetData(OpenXmlUnion<LineFormatDataDashes> value)
			{
				DataPropertyHelper.SetValue<LineFormatData, OpenXmlUnion<LineFormatDataDashes>>(this, LineFormatData.DashesSet, value);
			}
			Boolean IDataProperty<OpenXmlUnion<LineFormatDataDashes>>.UseSingleData()
			{
				return true;
			}
			ChangeTracker<OpenXmlUnion<LineFormatDataDashes>> IDataProperty<OpenXmlUnion<LineFormatDataDashes>>.GetChangeTracker()
			{
				return null;
			}
			void IDataProperty<OpenXmlUnion<LineFormatDataDashes>>.OnDataPropertyChanged<TValue>(Action<OpenXmlUnion<LineFormatDataDashes>, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<OpenXmlUnion<LineFormatDataDashes>, TValue>(this, setLineProperty, value);
			}
			IDataProperty<SolidFillFormatData> IFillableProperty.GetSolidFill()
			{
				return this;
			}
			IDataProperty<PatternFillFormatData> IFillableProperty.GetPatternFill()
			{
				return this;
			}
			IDataProperty<GradientFillFormatData> IFillableProperty.GetGradientFill()
			{
				return this;
			}
			IDataProperty<PictureFillFormatData> IFillableProperty.GetPictureFill()
			{
				return this;
			}
			/// <summary>
			/// Null when the slot has no line or the line has no fill. The typed getters below cast
			/// with as, so they give null when the fill is of another kind.
			/// </summary>
			internal IFillFormatData GetFill()
			{
				return this.GetLine()?.Fill;
			}
			/// <summary>
			/// Sets the Fill of this slot's line through DataPropertyHelper; every typed SetData
			/// below ends here, so one fill kind replaces another.
			/// </summary>
			internal void SetFill(IFillFormatData fillData)
			{
				DataPropertyHelper.SetValue<LineFormatData, IFillFormatData>(this, LineFormatData.FillSet, fillData);
			}
			IFillFormatData IDataAccessor<IFillFormatData>.GetData()
			{
				return this.GetFill();
			}
			void IDataAccessor<IFillFormatData>.SetData(IFillFormatData value)
			{
				this.SetFill(value);
			}
			SolidFillFormatData IDataAccessor<SolidFillFormatData>.GetData()
			{
				return this.GetFill() as SolidFillFormatData;
			}
			void IDataAccessor<SolidFillFormatData>.SetData(SolidFillFormatData value)
			{
				this.SetFill(value);
			}
			PatternFillFormatData IDataAccessor<PatternFillFormatData>.GetData()
			{
				return this.GetFill() as PatternFillFormatData;
			}
			void IDataAccessor<PatternFillFormatData>.SetData(PatternFillFormatData value)
			{
				this.SetFill(value);
			}
			GradientFillFormatData IDataAccessor<GradientFillFormatData>.GetData()
			{
				return this.GetFill() as GradientFillFormatData;
			}
			void IDataAccessor<GradientFillFormatData>.SetData(GradientFillFormatData value)
			{
				this.SetFill(value);
			}
			PictureFillFormatData IDataAccessor<PictureFillFormatData>.GetData()
			{
				return this.GetFill() as PictureFillFormatData;
			}
			void IDataAccessor<PictureFillFormatData>.SetData(PictureFillFormatData value)
			{
				this.SetFill(value);
			}
			bool IDataProperty<IFillFormatData>.UseSingleData()
			{
				return true;
			}
			bool IDataProperty<SolidFillFormatData>.UseSingleData()
			{
				return true;
			}
			bool IDataProperty<PatternFillFormatData>.UseSingleData()
			{
				return true;
			}
			bool IDataProperty<GradientFillFormatData>.UseSingleData()
			{
				return true;
			}
			bool IDataProperty<PictureFillFormatData>.UseSingleData()
			{
				return true;
			}
			ChangeTracker<IFillFormatData> IDataProperty<IFillFormatData>.GetChangeTracker()
			{
				return null;
			}
			ChangeTracker<SolidFillFormatData> IDataProperty<SolidFillFormatData>.GetChangeTracker()
			{
				return null;
			}
			ChangeTracker<PatternFillFormatData> IDataProperty<PatternFillFormatData>.GetChangeTracker()
			{
				return null;
			}
			ChangeTracker<GradientFillFormatData> IDataProperty<GradientFillFormatData>.GetChangeTracker()
			{
				return null;
			}
			ChangeTracker<PictureFillFormatData> IDataProperty<PictureFillFormatData>.GetChangeTracker()
			{
				return null;
			}
			TValue IDataProperty<IFillFormatData>.OnGetData<TValue>(Func<IFillFormatData, TValue> getProperty)
			{
				return default(TValue);
			}
			void IDataProperty<IFillFormatData>.OnDataPropertyChanged<TValue>(Action<IFillFormatData, TValue> setProperty, TValue value)
			{
			}
			void IDataProperty<SolidFillFormatData>.OnDataPropertyChanged<TValue>(Action<SolidFillFormatData, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<SolidFillFormatData, TValue>(this, setLineProperty, value);
			}
			void IDataProperty<PatternFillFormatData>.OnDataPropertyChanged<TValue>(Action<PatternFillFormatData, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<PatternFillFormatData, TValue>(this, setLineProperty, value);
			}
			void IDataProperty<GradientFillFormatData>.OnDataPropertyChanged<TValue>(Action<GradientFillFormatData, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<GradientFillFormatData, TValue>(this, setLineProperty, value);
			}
			void IDataProperty<PictureFillFormatData>.OnDataPropertyChanged<TValue>(Action<PictureFillFormatData, TValue> setLineProperty, TValue value)
			{
				DataPropertyHelper.SetValue<PictureFillFormatData, TValue>(this, setLineProperty, value);
			}
			/// <summary>
			/// Resolves the color from the color name alone through ColorHelper, since this wrapper
			/// has no cell or shape to ask.
			/// </summary>
			IColorProvider IColorContainer.GetColorProvider(ColorDataName colorDataName)
			{
				return ColorHelper.GetColorProvider(colorDataName);
			}
			/// <summary>
			/// Indexes the owner's line formats by the border type's numeric value, so their order
			/// must match TableCellBorderType; an empty entry gives null instead of a color
			/// provider.
			/// </summary>
			IColorProvider IColorContainer.GetSolidFillColor()
			{
				return this.owner.GetLineFormats()[(int)this.borderType]?.GetSolidFillColor();
			}

			/// <summary>
			/// owner holds the actual lines; borderType is fixed at construction and picks the slot
			/// for every read and write.
			/// </summary>
			private readonly TablePartBorderStyle owner;
			private readonly TableCellBorderType borderType;
		}
	}
}
