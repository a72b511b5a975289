/*
 * Exposes one border kind of a table-style part as a line-format host, so generic line, dash and
 * fill editing code can work on a style's border the same way it works on a cell's. Every read and
 * write goes through the owning TablePartBorderStyle's GetFormat and SetFormat for that border
 * kind. Fill and dash edits are routed back to this same object through DataHelper. The effective
 * value is just the stored line, with no inheritance, and the style color comes from the part's
 * line references indexed by border kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.DrawingML;

using GemBox.Collections;
using GemBox.CustomProps;
using GemBox.Framework;

namespace GemBox.Presentation.Tables
{
    using GemBox.DrawingML.Engine;
    using GemBox.Presentation;
    using GemBox.Presentation.Engine;
    using GemBox.Presentation.Engine.Serialization;

    #region TablePartBorderStyle

    /// <summary>
    /// Represents all borders in a table part.
    /// </summary>
    [DebuggerTypeProxy(typeof(CollectionDebugView))]
    public sealed partial class TablePartBorderStyle : IEnumerable<LineFormat>, IEnumerable
    {
        #region TablePartBorderLine

        /// <summary>
        /// Represents a single border line in a table part.
        /// </summary>
        internal sealed class TablePartBorderLine : ILineFormatDataHost, IDataProvider<LineFormatData>, IDataHost<LineFormatData>, IFillDataHost, IDataProvider<FillData>, IDataHost<FillData>, IColorResolver, IDataProvider<SolidFillFormatData>, IDataHost<SolidFillFormatData>, IDataProvider<PatternFillFormatData>, IDataHost<PatternFillFormatData>, IDataProvider<GradientFillFormatData>, IDataHost<GradientFillFormatData>, IDataProvider<PictureFillFormatData>, IDataHost<PictureFillFormatData>
        {
            /// <summary>
            /// Border collection that owns the stored lines; every read and write is keyed into it
            /// by type.
            /// </summary>
            private readonly TablePartBorderStyle data;
            /// <summary>
            /// Border kind this line stands for. It is also used as an integer index into the
            /// part's line references when resolving the style color.
            /// </summary>
            private readonly TableCellBorderType type;

            /// <summary>
            /// Initializes a new instance of the <see cref="TablePartBorderLine"/> class.
            /// </summary>
            /// <param name="data">The data.</param>
            /// <param name="type">The type border.</param>
            internal TablePartBorderLine(TablePartBorderStyle data, TableCellBorderType type)
            {
                this.data = data;
                this.type = type;
            }

            #region Properties

            /// <summary>
            /// Pass-through to the owning collection: this wrapper keeps no line data of its own,
            /// so it always sees the collection's current value.
            /// </summary>
            private LineFormatData BorderLine
            {
                get => this.data.GetFormat(this.type);
                set => this.data.SetFormat(this.type, value);
            }

            #endregion

            #region Methods

            /// <summary>
            /// Fill and dash access return this same object, so edits through either host change
            /// this border kind's line in the owning collection.
            /// </summary>
            IFillDataHost ILineFormatDataHost.GetFillHost()
            {
                return this;
            }

            IDashDataHost ILineFormatDataHost.GetDashHost()
            {
                return this;
            }

            LineFormatData IDataHost<LineFormatData>.GetData()
            {
                return this.BorderLine;
            }

            void IDataHost<LineFormatData>.SetData(LineFormatData value)
            {
                this.BorderLine = value;
            }

            /// <summary>
            /// Yields exactly one value, the stored line (possibly null), with no table-level
            /// fallback. The value is read when the sequence is enumerated.
            /// </summary>
            IEnumerable<LineFormatData> IDataProvider<LineFormatData>.GetEffectiveData()
            {
                yield return this.data.GetFormat(this.type);
            }

            /// <summary>
            /// Line data reports itself as non-optional, while the dash and fill providers below
            /// all report optional.
            /// </summary>
            bool IDataProvider<LineFormatData>.IsOptional()
            {
                return false;
            }

            IDataDefaults<LineFormatData> IDataProvider<LineFormatData>.GetDefaults()
            {
                return null;
            }

            void IDataProvider<LineFormatData>.ApplyData(LineFormatData value)
            {
                DataHelper.ApplyData<LineFormatData>(this, value);
            }

            void IDataProvider<LineFormatData>.SetProperty<TValue>(Action<LineFormatData, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<LineFormatData, TValue>(this, setter, value);
            }

            void IDashDataHost.SetDashType(DashType? value)
            {
                DataHelper.SetProperty<LineFormatData, DashType?>(this, LineFormatData.DashTypeSet, value);
            }

            /// <summary>
            /// Null when the part stores no line for this border kind. Writes go through DataHelper
            /// with LineFormatData.DashesSet.
            /// </summary>
            DataCollection<DashStopData> IDataHost<DataCollection<DashStopData>>.GetData()
            {
                return this.BorderLine?.Dashes;
            }

            void IDataHost<DataCollection<DashStopData>>.SetData(DataCollection<DashStopData> value)
            {
                DataHelper.SetProperty<LineFormatData, DataCollection<DashStopData>>(this, LineFormatData.DashesSet, value);
            }

            bool IDataProvider<DataCollection<DashStopData>>.IsOptional()
            {
                return true;
            }

            IDataDefaults<DataCollection<DashStopData>> IDataProvider<DataCollection<DashStopData>>.GetDefaults()
            {
                return null;
            }

            void IDataProvider<DataCollection<DashStopData>>.ApplyData(DataCollection<DashStopData> value)
            {
                DataHelper.ApplyData<DataCollection<DashStopData>>(this, value);
            }

            void IDataProvider<DataCollection<DashStopData>>.SetProperty<TValue>(Action<DataCollection<DashStopData>, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<DataCollection<DashStopData>, TValue>(this, setter, value);
            }

            IDataProvider<SolidFillFormatData> IFillDataHost.GetSolidFillHost()
            {
                return this;
            }

            IDataProvider<PatternFillFormatData> IFillDataHost.GetPatternFillHost()
            {
                return this;
            }

            IDataProvider<GradientFillFormatData> IFillDataHost.GetGradientFillHost()
            {
                return this;
            }

            IDataProvider<PictureFillFormatData> IFillDataHost.GetPictureFillHost()
            {
                return this;
            }

            /// <summary>
            /// Reads only the stored line's Fill; null when there is no line or no fill.
            /// </summary>
            internal FillData GetFill()
            {
                var borderLine = this.BorderLine;
                return borderLine?.Fill;
            }

            /// <summary>
            /// All typed fill setters below funnel here through LineFormatData.FillSet, so every
            /// fill kind shares the line's one Fill value.
            /// </summary>
            internal void SetFill(FillData value)
            {
                DataHelper.SetProperty<LineFormatData, FillData>(this, LineFormatData.FillSet, value);
            }

            FillData IDataHost<FillData>.GetData()
            {
                return this.GetFill();
            }

            void IDataHost<FillData>.SetData(FillData value)
            {
                this.SetFill(value);
            }

            /// <summary>
            /// The 'as' cast yields null when the stored fill is another kind; for example, a
            /// gradient-filled line reads as null through the solid-fill host.
            /// </summary>
            SolidFillFormatData IDataHost<SolidFillFormatData>.GetData()
            {
                return this.GetFill() as SolidFillFormatData;
            }

            void IDataHost<SolidFillFormatData>.SetData(SolidFillFormatData value)
            {
                this.SetFill(value);
            }

            PatternFillFormatData IDataHost<PatternFillFormatData>.GetData()
            {
                return this.GetFill() as PatternFillFormatData;
            }

            void IDataHost<PatternFillFormatData>.SetData(PatternFillFormatData value)
            {
                this.SetFill(value);
            }

            GradientFillFormatData IDataHost<GradientFillFormatData>.GetData()
            {
                return this.GetFill() as GradientFillFormatData;
            }

            void IDataHost<GradientFillFormatData>.SetData(GradientFillFormatData value)
            {
                this.SetFill(value);
            }

            PictureFillFormatData IDataHost<PictureFillFormatData>.GetData()
            {
                return this.GetFill() as PictureFillFormatData;
            }

            void IDataHost<PictureFillFormatData>.SetData(PictureFillFormatData value)
            {
                this.SetFill(value);
            }

            bool IDataProvider<FillData>.IsOptional()
            {
                return true;
            }

            bool IDataProvider<SolidFillFormatData>.IsOptional()
            {
                return true;
            }

            bool IDataProvider<PatternFillFormatData>.IsOptional()
            {
                return true;
            }

            bool IDataProvider<GradientFillFormatData>.IsOptional()
            {
                return true;
            }

            bool IDataProvider<PictureFillFormatData>.IsOptional()
            {
                return true;
            }

            IDataDefaults<FillData> IDataProvider<FillData>.GetDefaults()
            {
                return null;
            }

            IDataDefaults<SolidFillFormatData> IDataProvider<SolidFillFormatData>.GetDefaults()
            {
                return null;
            }

            IDataDefaults<PatternFillFormatData> IDataProvider<PatternFillFormatData>.GetDefaults()
            {
                return null;
            }

            IDataDefaults<GradientFillFormatData> IDataProvider<GradientFillFormatData>.GetDefaults()
            {
                return null;
            }

            IDataDefaults<PictureFillFormatData> IDataProvider<PictureFillFormatData>.GetDefaults()
            {
                return null;
            }

            void IDataProvider<FillData>.ApplyData(FillData value)
            {
                DataHelper.ApplyData<FillData>(this, value);
            }

            void IDataProvider<SolidFillFormatData>.ApplyData(SolidFillFormatData value)
            {
                DataHelper.ApplyData<SolidFillFormatData>(this, value);
            }

            void IDataProvider<PatternFillFormatData>.ApplyData(PatternFillFormatData value)
            {
                DataHelper.ApplyData<PatternFillFormatData>(this, value);
            }

            void IDataProvider<GradientFillFormatData>.ApplyData(GradientFillFormatData value)
            {
                DataHelper.ApplyData<GradientFillFormatData>(this, value);
            }

            void IDataProvider<PictureFillFormatData>.ApplyData(PictureFillFormatData value)
            {
                DataHelper.ApplyData<PictureFillFormatData>(this, value);
            }

            TValue IDataProvider<FillData>.GetProperty<TValue>(Func<FillData, TValue> getter)
            {
                return default(TValue);
            }

            void IDataProvider<FillData>.SetProperty<TValue>(Action<FillData, TValue> setter, TValue value)
            {
            }

            void IDataProvider<SolidFillFormatData>.SetProperty<TValue>(Action<SolidFillFormatData, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<SolidFillFormatData, TValue>(this, setter, value);
            }

            void IDataProvider<PatternFillFormatData>.SetProperty<TValue>(Action<PatternFillFormatData, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<PatternFillFormatData, TValue>(this, setter, value);
            }

            void IDataProvider<GradientFillFormatData>.SetProperty<TValue>(Action<GradientFillFormatData, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<GradientFillFormatData, TValue>(this, setter, value);
            }

            void IDataProvider<PictureFillFormatData>.SetProperty<TValue>(Action<PictureFillFormatData, TValue> setter, TValue value)
            {
                DataHelper.SetProperty<PictureFillFormatData, TValue>(this, setter, value);
            }

            /// <summary>
            /// Color keys resolve against DefaultColors, not through a cell, because this object
            /// holds no cell to ask.
            /// </summary>
            ResolvedColor IColorResolver.ResolveColor(ColorKey key)
            {
                return DefaultColors.Resolve(key);
            }

            /// <summary>
            /// Indexes the part's line references by the border kind's integer value, so the
            /// reference order must follow the enum's values. A null entry at that index gives a
            /// null style color.
            /// </summary>
            ResolvedColor IColorResolver.GetStyleColor()
            {
                return this.data.GetLineReferences()[(int)this.type]?.GetColor();
            }

            #endregion
        }

        #endregion
    }

    #endregion
}
