/*
 * Holds the formatting that one table part contributes to a table style. That formatting is an
 * optional fill, an optional indexed color reference, and text and border styles that are created
 * when first read. The class returns itself as the handle for every fill kind. Each typed
 * IFormatSource write goes into one fill field, and each typed read casts that field down, so only
 * the kind last stored reads back as non-null. HasContent and HasFillOrBorders test those same
 * fields, and CloneStyle rebuilds a new instance from them one field at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.DrawingML;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents a style of a specified <see cref="TablePartStyleType">table part</see>.
    /// </summary>
    public sealed class TablePartStyle : IFillFormatCollection,
        FillFormatHandle<FillFormat2>, IFormatSource<FillFormat2>, ICellBorderSource,
        FillFormatHandle<SolidFillFormatData>, IFormatSource<SolidFillFormatData>,
        FillFormatHandle<PatternFillFormatData>, IFormatSource<PatternFillFormatData>,
        FillFormatHandle<GradientFillFormatData>, IFormatSource<GradientFillFormatData>,
        FillFormatHandle<PictureFillFormatData>, IFormatSource<PictureFillFormatData>
    {
        #region Private Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FillFormat fill;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TablePartTextStyle text;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TablePartBorderStyle borders;

        /// <summary>
        /// Single slot shared by every fill kind. A solid, pattern, gradient or picture fill
        /// written through any IFormatSource.SetData replaces whatever was here before, and
        /// HasContent treats null as no fill.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FillFormat2 fillFormatData;

        /// <summary>
        /// Indexed color reference. When set, it counts as content in HasContent and
        /// HasFillOrBorders, and ICellBorderSource.GetDefaultLayout turns it into a color.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IndexedColorRef colorData;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object extraData;

        /// <summary>
        /// Fixed at construction; CloneStyle passes it on, so a clone describes the same part.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TablePartStyleType partStyleType;

        #endregion

        #region Constructors

        internal TablePartStyle(TablePartStyleType partStyleType)
        {
            this.partStyleType = partStyleType;
        }

        #endregion

        #region  Internal Methods

        internal FillFormat2 GetFillData()
            => this.fillFormatData;

        private void SetFillFormatData(FillFormat2 value)
            => this.fillFormatData = value;

        /// <exclude/>
        internal IndexedColorRef GetColorData()
            => this.colorData;

        /// <exclude/>
        internal void SetColorData(IndexedColorRef value)
            => this.colorData = value;

        /// <exclude/>
        internal object GetExtraData()
            => this.extraData;

        /// <exclude/>
        internal void SetExtraData(object value)
            => this.extraData = value;

        internal bool HasTextStyle()
            => this.text != null;

        internal bool HasBorderStyle()
            => this.borders != null;

        /// <summary>
        /// True once any of fill, color reference, text style or border style is present. Text and
        /// Borders create their objects on first read, so merely reading either property makes this
        /// return true even if nothing is then set on it.
        /// </summary>
        internal bool HasContent()
            => this.GetFillData() != null || this.GetColorData() != null || this.HasTextStyle() || this.HasBorderStyle();

        /// <summary>
        /// Same test as HasContent without the text style, so a part whose only content is text
        /// formatting returns false here.
        /// </summary>
        internal bool HasFillOrBorders()
            => this.GetFillData() != null || this.GetColorData() != null || this.HasBorderStyle();

        /// <summary>
        /// The fill data is cloned with CloneData. Text and border styles are cloned only when they
        /// exist, so a source that never created them yields a clone whose HasTextStyle and
        /// HasBorderStyle are still false.
        /// </summary>
        internal TablePartStyle CloneStyle()
        {
            var result = new TablePartStyle(this.PartStyleType);

            // The null-conditional call passes null to the initializer when there is no fill, so
            // the clone starts with no fill as well.
            FormatCacheHelper.Initialize<FillFormat2>(result, this.GetFillData()?.CloneData());
            // The color reference is handed over as it is, with no clone call, unlike fill, text
            // and borders.
            result.SetColorData(this.GetColorData());

            if (this.text != null)
                result.text = this.text.CloneTextStyle();

            if (this.borders != null)
                result.borders = this.borders.Clone();

            return result;
        }

        /// <summary>
        /// The IFormatSource implementations below go through this pair, so every typed read and
        /// write of the fill ends up in fillFormatData.
        /// </summary>
        internal FillFormat2 GetFillValue()
            => this.GetFillData();

        internal void SetFillValue(FillFormat2 value)
            => this.SetFillFormatData(value);

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the style type of this instance.
        /// </summary>
        public TablePartStyleType PartStyleType
            => this.partStyleType;

        /// <summary>
        /// Sets the fill style of a <see cref="TablePartStyle"/> instance independently of these of higher-order <see cref="TablePartStyleType">parts</see>.
        /// </summary>
        public FillFormat Fill
        {
            // A null argument is allowed; value?.GetValue() then forwards null to SetValue.
            [param: AllowNull]
            set => this.Fill.SetValue(value?.GetValue());
        }

        /// <summary>
        /// Gets the text style of a <see cref="TablePartStyle"/> instance independently of these of higher-order <see cref="TablePartStyleType">parts</see>.
        /// </summary>
        public TablePartTextStyle Text => this.text ??= new();

        /// <summary>
        /// Gets the border style of a <see cref="TablePartStyle"/> instance independently of these of higher-order <see cref="TablePartStyleType">parts</see>.
        /// </summary>
        public TablePartBorderStyle Borders => this.borders ??= new();

        #endregion

        #region IFillFormatCollection

        /// <summary>
        /// Each of the four fill-kind getters returns this same object, so the handles share the
        /// single fillFormatData slot instead of holding separate state.
        /// </summary>
        FillFormatHandle<SolidFillFormatData> IFillFormatCollection.GetSolidFill()
            => this;

        FillFormatHandle<PatternFillFormatData> IFillFormatCollection.GetPatternFill()
            => this;

        FillFormatHandle<GradientFillFormatData> IFillFormatCollection.GetGradientFill()
            => this;

        FillFormatHandle<PictureFillFormatData> IFillFormatCollection.GetPictureFill()
            => this;

        #endregion

        #region IFormatSource

        FillFormat2 IFormatSource<FillFormat2>.GetData()
            => this.GetFillValue();

        void IFormatSource<FillFormat2>.SetData(FillFormat2 data)
            => this.SetFillValue(data);

        /// <summary>
        /// The as cast yields null whenever the stored fill is of another kind. For example, after
        /// a gradient fill is stored, this solid-fill read returns null while the gradient read
        /// returns the object.
        /// </summary>
        SolidFillFormatData IFormatSource<SolidFillFormatData>.GetData()
            => this.GetFillValue() as SolidFillFormatData;

        void IFormatSource<SolidFillFormatData>.SetData(SolidFillFormatData data)
            => this.SetFillValue(data);

        PatternFillFormatData IFormatSource<PatternFillFormatData>.GetData()
            => this.GetFillValue() as PatternFillFormatData;

        void IFormatSource<PatternFillFormatData>.SetData(PatternFillFormatData data)
            => this.SetFillValue(data);

        GradientFillFormatData IFormatSource<GradientFillFormatData>.GetData()
            => this.GetFillValue() as GradientFillFormatData;

        void IFormatSource<GradientFillFormatData>.SetData(GradientFillFormatData data)
            => this.SetFillValue(data);

        PictureFillFormatData IFormatSource<PictureFillFormatData>.GetData()
            => this.GetFillValue() as PictureFillFormatData;

        void IFormatSource<PictureFillFormatData>.SetData(PictureFillFormatData data)
            => this.SetFillValue(data);

        #endregion

        #region FillFormatHandle

        /// <summary>
        /// Yields exactly one item, the current fill, which is null when no fill is set.
        /// </summary>
        IEnumerable<FillFormat2> FillFormatHandle<FillFormat2>.GetItems()
        {
            yield return this.GetFillData();
        }

        /// <summary>
        /// Each handle on this class reports itself as sealed, and each CreateCursor below returns
        /// null.
        /// </summary>
        bool FillFormatHandle<FillFormat2>.IsSealed()
            => true;

        bool FillFormatHandle<SolidFillFormatData>.IsSealed()
            => true;

        bool FillFormatHandle<PatternFillFormatData>.IsSealed()
            => true;

        bool FillFormatHandle<GradientFillFormatData>.IsSealed()
            => true;

        bool FillFormatHandle<PictureFillFormatData>.IsSealed()
            => true;

        IBindingFilter<FillFormat2> FillFormatHandle<FillFormat2>.CreateCursor()
            => null;

        IBindingFilter<SolidFillFormatData> FillFormatHandle<SolidFillFormatData>.CreateCursor()
            => null;

        IBindingFilter<PatternFillFormatData> FillFormatHandle<PatternFillFormatData>.CreateCursor()
            => null;

        IBindingFilter<GradientFillFormatData> FillFormatHandle<GradientFillFormatData>.CreateCursor()
            => null;

        IBindingFilter<PictureFillFormatData> FillFormatHandle<PictureFillFormatData>.CreateCursor()
            => null;

        /// <summary>
        /// These Add overloads hand the fill to FormatCacheHelper.Store with this instance as the
        /// target, instead of writing fillFormatData directly.
        /// </summary>
        void FillFormatHandle<FillFormat2>.Add(FillFormat2 fill)
            => FormatCacheHelper.Store<FillFormat2>(this, fill);

        void FillFormatHandle<SolidFillFormatData>.Add(SolidFillFormatData fill)
            => FormatCacheHelper.Store<SolidFillFormatData>(this, fill);

        void FillFormatHandle<PatternFillFormatData>.Add(PatternFillFormatData fill)
            => FormatCacheHelper.Store<PatternFillFormatData>(this, fill);

        void FillFormatHandle<GradientFillFormatData>.Add(GradientFillFormatData fill)
            => FormatCacheHelper.Store<GradientFillFormatData>(this, fill);

        void FillFormatHandle<PictureFillFormatData>.Add(PictureFillFormatData fill)
            => FormatCacheHelper.Store<PictureFillFormatData>(this, fill);

        TValue FillFormatHandle<FillFormat2>.Select<TValue>(Func<FillFormat2, TValue> getter) where TValue : default
            => default;

        void FillFormatHandle<FillFormat2>.Add<TValue>(Action<FillFormat2, TValue> setter, TValue value) where TValue : default
        {
        }

        /// <summary>
        /// Setter-based adds for the four specific kinds likewise go to FormatCacheHelper.Store,
        /// passing the setter and the value through unchanged.
        /// </summary>
        void FillFormatHandle<SolidFillFormatData>.Add<TValue>(Action<SolidFillFormatData, TValue> setter, TValue value) where TValue : default
            => FormatCacheHelper.Store<SolidFillFormatData, TValue>(this, setter, value);

        void FillFormatHandle<PatternFillFormatData>.Add<TValue>(Action<PatternFillFormatData, TValue> setter, TValue value) where TValue : default
            => FormatCacheHelper.Store<PatternFillFormatData, TValue>(this, setter, value);

        void FillFormatHandle<GradientFillFormatData>.Add<TValue>(Action<GradientFillFormatData, TValue> setter, TValue value) where TValue : default
            => FormatCacheHelper.Store<GradientFillFormatData, TValue>(this, setter, value);

        void FillFormatHandle<PictureFillFormatData>.Add<TValue>(Action<PictureFillFormatData, TValue> setter, TValue value) where TValue : default
            => FormatCacheHelper.Store<PictureFillFormatData, TValue>(this, setter, value);

        #endregion

        #region ICellBorderSource

        /// <summary>
        /// Scheme colors are resolved through BorderFactory without reading any state of this part.
        /// </summary>
        ColorBase ICellBorderSource.ResolveColor(ColorSchemeValue value)
            => BorderFactory.FromSchemeColor(value);

        /// <summary>
        /// Returns null when no color reference is set, because the null-conditional skips ToColor.
        /// </summary>
        ColorBase ICellBorderSource.GetDefaultLayout()
            => this.GetColorData()?.ToColor();

        #endregion
    }
}
