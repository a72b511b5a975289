/*
 * Holds one drawing element's fill data behind a single get/set pair. It exposes that data as
 * untyped fill data and as typed solid, pattern, gradient and picture views, so one object serves
 * as every sub-provider a fill format asks for. Storage is either the caller's getter and setter
 * or a private field. Typed reads cast the stored value to the requested kind. Typed reads and
 * writes are routed through CachingHelper, and theme and style color lookups are forwarded to a
 * color context.
 */
using System;
using System.Collections.Generic;
using GemBox.Caching;
using GemBox.DrawingML;

namespace GemBox.Spreadsheet.Drawing
{
	/// <summary>
	/// Every interface is implemented explicitly, so callers reach a given view only through the
	/// matching interface type.
	/// </summary>
	internal sealed class FillFormatProvider :
		IFillFormatProvider,
		IDataProvider<FillFormatData>,
		IFieldProvider<FillFormatData>,
		IColorContext,
		IDataProvider<SolidFillFormatData>,
		IFieldProvider<SolidFillFormatData>,
		IDataProvider<PatternFillFormatData>,
		IFieldProvider<PatternFillFormatData>,
		IDataProvider<GradientFillFormatData>,
		IFieldProvider<GradientFillFormatData>,
		IDataProvider<PictureFillFormatData>,
		IFieldProvider<PictureFillFormatData>
	{
		/// <summary>
		/// Reads the current fill data; it falls back to reading localData when no getter is passed
		/// in.
		/// </summary>
		private readonly Func<FillFormatData> dataGetter;
		/// <summary>
		/// Replaces the current fill data; it falls back to writing localData when no setter is
		/// passed in.
		/// </summary>
		private readonly Action<FillFormatData> dataSetter;
		private readonly IColorContext colorContext;
		/// <summary>
		/// Optional source of further fill data, which is enumerated after the provider's own
		/// value.
		/// </summary>
		private readonly Func<IEnumerable<FillFormatData>> dataResolver;
		/// <summary>
		/// Backing store used only by the default getter and setter; it starts as null.
		/// </summary>
		private FillFormatData localData;

		public FillFormatProvider(
			IColorContext colorContext = null,
			Func<IEnumerable<FillFormatData>> dataResolver = null,
			Func<FillFormatData> dataGetter = null,
			Action<FillFormatData> dataSetter = null)
		{
			// A null context is replaced by ColorContext.Default, so the color lookups at the end
			// of the class always have a target.
			this.colorContext = colorContext ?? ColorContext.Default;
			this.dataResolver = dataResolver;
			this.dataGetter = dataGetter ?? (() => this.localData);
			this.dataSetter = dataSetter ?? (data => this.localData = data);
		}

		/// <summary>
		/// Every read and write of fill data in this class passes through this property, so the
		/// chosen getter and setter fully decide where data lives.
		/// </summary>
		private FillFormatData Data
		{
			get => this.dataGetter();
			set => this.dataSetter(value);
		}

		/// <summary>
		/// The sequence always starts with the provider's own value, which may be null. The
		/// resolver's items follow in their own order. With no resolver the sequence has exactly
		/// one element.
		/// </summary>
		private IEnumerable<FillFormatData> EnumerateData()
		{
			yield return this.Data;

			if (this.dataResolver != null)
			{
				foreach (var data in this.dataResolver())
					yield return data;
			}
		}

		IEnumerable<FillFormatData> IDataProvider<FillFormatData>.Data => this.EnumerateData();

		/// <summary>
		/// These setters hand the typed view of this object to CachingHelper.SetData; the explicit
		/// SetData implementations below delegate to them.
		/// </summary>
		internal void SetSolidFillFormatData<TValue>(Action<SolidFillFormatData, TValue> action, TValue value) =>
			CachingHelper.SetData<SolidFillFormatData, TValue>((IDataProvider<SolidFillFormatData>) this, action, value);

		internal void SetPatternFillFormatData<TValue>(Action<PatternFillFormatData, TValue> action, TValue value) =>
			CachingHelper.SetData<PatternFillFormatData, TValue>((IDataProvider<PatternFillFormatData>) this, action, value);

		internal void SetGradientFillFormatData<TValue>(Action<GradientFillFormatData, TValue> action, TValue value) =>
			CachingHelper.SetData<GradientFillFormatData, TValue>((IDataProvider<GradientFillFormatData>) this, action, value);

		internal void SetPictureFillFormatData<TValue>(Action<PictureFillFormatData, TValue> action, TValue value) =>
			CachingHelper.SetData<PictureFillFormatData, TValue>((IDataProvider<PictureFillFormatData>) this, action, value);

		/// <summary>
		/// Each sub-provider is this same object, so all four typed views read and write the one
		/// shared data slot.
		/// </summary>
		IDataProvider<SolidFillFormatData> IFillFormatProvider.SolidProvider => this;
		IDataProvider<PatternFillFormatData> IFillFormatProvider.PatternProvider => this;
		IDataProvider<GradientFillFormatData> IFillFormatProvider.GradientProvider => this;
		IDataProvider<PictureFillFormatData> IFillFormatProvider.PictureProvider => this;

		FillFormatData IFieldProvider<FillFormatData>.Field
		{
			get => this.Data;
			set => this.Data = value;
		}

		SolidFillFormatData IFieldProvider<SolidFillFormatData>.Field
		{
			// The as cast yields null when the stored data is a different kind; for example, if
			// pattern data is stored, the solid Field returns null. Each typed setter replaces the
			// whole stored value whatever kind was there before.
			get => this.Data as SolidFillFormatData;
			set => this.Data = value;
		}

		PatternFillFormatData IFieldProvider<PatternFillFormatData>.Field
		{
			get => this.Data as PatternFillFormatData;
			set => this.Data = value;
		}

		GradientFillFormatData IFieldProvider<GradientFillFormatData>.Field
		{
			get => this.Data as GradientFillFormatData;
			set => this.Data = value;
		}

		PictureFillFormatData IFieldProvider<PictureFillFormatData>.Field
		{
			get => this.Data as PictureFillFormatData;
			set => this.Data = value;
		}

		/// <summary>
		/// Each typed sequence is built by CachingHelper.SelectData from the untyped sequence, so
		/// it draws on the same own-then-resolver order.
		/// </summary>
		IEnumerable<SolidFillFormatData> IDataProvider<SolidFillFormatData>.Data =>
			CachingHelper.SelectData<FillFormatData, SolidFillFormatData>((IDataProvider<FillFormatData>) this);

		IEnumerable<PatternFillFormatData> IDataProvider<PatternFillFormatData>.Data =>
			CachingHelper.SelectData<FillFormatData, PatternFillFormatData>((IDataProvider<FillFormatData>) this);

		IEnumerable<GradientFillFormatData> IDataProvider<GradientFillFormatData>.Data =>
			CachingHelper.SelectData<FillFormatData, GradientFillFormatData>((IDataProvider<FillFormatData>) this);

		IEnumerable<PictureFillFormatData> IDataProvider<PictureFillFormatData>.Data =>
			CachingHelper.SelectData<FillFormatData, PictureFillFormatData>((IDataProvider<FillFormatData>) this);

		bool IDataProvider<FillFormatData>.IsDataAtomic => true;
		bool IDataProvider<SolidFillFormatData>.IsDataAtomic => true;
		bool IDataProvider<PatternFillFormatData>.IsDataAtomic => true;
		bool IDataProvider<GradientFillFormatData>.IsDataAtomic => true;
		bool IDataProvider<PictureFillFormatData>.IsDataAtomic => true;

		/// <summary>
		/// No cache queue is supplied for any of the views.
		/// </summary>
		ICacheQueue<FillFormatData> IDataProvider<FillFormatData>.Queue => null;
		ICacheQueue<SolidFillFormatData> IDataProvider<SolidFillFormatData>.Queue => null;
		ICacheQueue<PatternFillFormatData> IDataProvider<PatternFillFormatData>.Queue => null;
		ICacheQueue<GradientFillFormatData> IDataProvider<GradientFillFormatData>.Queue => null;
		ICacheQueue<PictureFillFormatData> IDataProvider<PictureFillFormatData>.Queue => null;

		TValue IDataProvider<FillFormatData>.GetData<TValue>(Func<FillFormatData, TValue> func) => default;

		/// <summary>
		/// Typed reads are delegated to CachingHelper.GetData with the matching typed view of this
		/// object.
		/// </summary>
		TValue IDataProvider<SolidFillFormatData>.GetData<TValue>(Func<SolidFillFormatData, TValue> func) =>
			CachingHelper.GetData<SolidFillFormatData, TValue>((IDataProvider<SolidFillFormatData>) this, func);

		TValue IDataProvider<PatternFillFormatData>.GetData<TValue>(Func<PatternFillFormatData, TValue> func) =>
			CachingHelper.GetData<PatternFillFormatData, TValue>((IDataProvider<PatternFillFormatData>) this, func);

		TValue IDataProvider<GradientFillFormatData>.GetData<TValue>(Func<GradientFillFormatData, TValue> func) =>
			CachingHelper.GetData<GradientFillFormatData, TValue>((IDataProvider<GradientFillFormatData>) this, func);

		TValue IDataProvider<PictureFillFormatData>.GetData<TValue>(Func<PictureFillFormatData, TValue> func) =>
			CachingHelper.GetData<PictureFillFormatData, TValue>((IDataProvider<PictureFillFormatData>) this, func);

		void IDataProvider<FillFormatData>.SetData<TValue>(Action<FillFormatData, TValue> action, TValue value) {}

		void IDataProvider<SolidFillFormatData>.SetData<TValue>(Action<SolidFillFormatData, TValue> action, TValue value) =>
			this.SetSolidFillFormatData(action, value);

		void IDataProvider<PatternFillFormatData>.SetData<TValue>(Action<PatternFillFormatData, TValue> action, TValue value) =>
			this.SetPatternFillFormatData(action, value);

		void IDataProvider<GradientFillFormatData>.SetData<TValue>(Action<GradientFillFormatData, TValue> action, TValue value) =>
			this.SetGradientFillFormatData(action, value);

		void IDataProvider<PictureFillFormatData>.SetData<TValue>(Action<PictureFillFormatData, TValue> action, TValue value) =>
			this.SetPictureFillFormatData(action, value);

		/// <summary>
		/// Color requests ignore the fill data and go straight to the context chosen in the
		/// constructor.
		/// </summary>
		ColorData IColorContext.GetThemeColor(ColorDataName themeColorName) =>
			this.colorContext.GetThemeColor(themeColorName);

		ColorData IColorContext.GetStyleColor() =>
			this.colorContext.GetStyleColor();
	}
}
