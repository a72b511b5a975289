/*
 * Gives a style owner typed read and write access to the six parts of its cell format: number,
 * alignment, font, border, fill and protection. Subclasses supply only the style collection and
 * the holder of the cell format. Every read goes from that holder through GetFormat down to the
 * part. Every write first gets a writable copy of the cell format and then of the part, cloning
 * whichever is frozen or inherited and storing the clone back in its holder. Public getters and
 * whole-value setters pass values through the collection's FormatCache, while the delegate-based
 * selectors read or change the part directly.
 */
using System;

namespace GemBox.Spreadsheet.Styles
{
	/// <summary>
	/// One instance serves every handler interface: the Alignment, Border, Fill, Font, Number and
	/// Protection properties of IStyleHandler return this same object, and each explicit interface
	/// member forwards to a public virtual method, so a subclass override also changes interface
	/// behavior.
	/// </summary>
	abstract class AbstractStyleHandler : IStyleHandler,
		IFormatHandler<CellFormatData>, IFormatHandler,
		IBorderHandler, IFormatHandler<AlignmentData>,
		IFormatHandler<NumberData>, IFormatHandler<FillData>,
		IFormatHandler<FontData>, IFormatHandler<ProtectionData>
	{
		#region Properties

		#region Styles

		/// <summary>
		/// Supplies the cache, color scheme, empty format and Normal style used below, and imports
		/// formats assigned through SetCellFormat.
		/// </summary>
		protected abstract CellStyleCollection Styles { get; }

		#endregion

		#region CellFormatHolder

		/// <summary>
		/// Holder whose Item is the cell format read and replaced here; its IsInherited flag makes
		/// the first write clone the format instead of changing the inherited instance.
		/// </summary>
		protected abstract IFormatHolder<CellFormatData> CellFormatHolder { get; }

		#endregion

		#endregion

		#region AlignmentData

		/// <summary>
		/// With writeable false this returns the alignment held by the current cell format, which
		/// may be frozen or inherited; with true it first makes the cell format and then its
		/// alignment private copies, so changes stay with this owner.
		/// </summary>
		private AlignmentData GetAlignment(bool writeable)
		{
			return GetFormat<AlignmentData>(writeable, this.GetCellFormat(writeable));
		}

		/// <summary>
		/// Internal reads skip the cache and return the instance the cell format actually holds.
		/// </summary>
		internal AlignmentData GetAlignmentInternal()
		{
			return this.GetAlignment(false);
		}

		/// <summary>
		/// The held alignment is passed through FormatCache.CacheAlignment before public callers
		/// see it.
		/// </summary>
		public virtual AlignmentData GetAlignment()
		{
			return this.Cache.CacheAlignment(this.GetAlignmentInternal());
		}

		/// <summary>
		/// Asking for a writable cell format clones a frozen or inherited one first, so the
		/// assignment does not land in that original.
		/// </summary>
		internal void SetAlignmentInternal(AlignmentData value)
		{
			this.GetCellFormat(true).Alignment = value;
		}

		/// <summary>
		/// The stored alignment is whatever CacheAlignment returns for the given value, not
		/// necessarily the caller's object.
		/// </summary>
		public virtual void SetAlignment(AlignmentData value)
		{
			this.SetAlignmentInternal(this.Cache.CacheAlignment(value));
		}

		#region Selectors

		/// <summary>
		/// The selector receives the held instance directly, with no cloning and no cache.
		/// </summary>
		internal TValue GetAlignmentInternal<TValue>(Converter<AlignmentData, TValue> selector)
		{
			return selector(this.GetAlignment(false));
		}

		/// <summary>
		/// Null is rejected here because the internal overload calls the selector unchecked.
		/// </summary>
		public virtual TValue GetAlignment<TValue>(Converter<AlignmentData,TValue> selector)
		{
			if (selector == null)
				throw new ArgumentNullException("selector");

			return this.GetAlignmentInternal(selector);
		}

		/// <summary>
		/// The action runs on a writable alignment from the copy-on-write path, so its changes
		/// persist in this owner's cell format and leave a frozen or inherited original untouched.
		/// </summary>
		internal void SetAlignmentInternal(Action<AlignmentData> action)
		{
			action(this.GetAlignment(true));
		}

		public virtual void SetAlignment(Action<AlignmentData> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			this.SetAlignmentInternal(action);
		}

		#endregion

		IFormatHandler<AlignmentData> IStyleHandler.Alignment
		{
			get { return this; }
		}

		AlignmentData IFormatHandler<AlignmentData>.Get()
		{
			return this.GetAlignment();
		}

		void IFormatHandler<AlignmentData>.Set(AlignmentData value)
		{
			this.SetAlignment(value);
		}

		TValue IFormatHandler<AlignmentData>.Get<TValue>(Converter<AlignmentData, TValue> selector)
		{
			return this.GetAlignment(selector);
		}

		void IFormatHandler<AlignmentData>.Set(Action<AlignmentData> action)
		{
			this.SetAlignment(action);
		}

		#endregion

		#region BorderData

		/// <summary>
		/// Same copy-on-write lookup as for alignment, applied to the border part.
		/// </summary>
		private BorderData GetBorder(bool writeable)
		{
			return GetFormat<BorderData>(writeable, this.GetCellFormat(writeable));
		}

		internal virtual BorderData GetBorderInternal()
		{
			return this.GetBorder(false);
		}

		public virtual BorderData GetBorder()
		{
			return this.Cache.CacheBorder(this.GetBorderInternal());
		}

		/// <summary>
		/// Virtual, so a subclass can intercept whole-border assignment after the public overload
		/// has cached the value.
		/// </summary>
		internal virtual void SetBorderInternal(BorderData value)
		{
			this.GetCellFormat(true).Border = value;
		}

		public virtual void SetBorder(BorderData value)
		{
			this.SetBorderInternal(this.Cache.CacheBorder(value));
		}

		#region Selectors

		/// <summary>
		/// Reads one edge from the border data. Here it indexes the same data as
		/// GetBorderUnresolvedInternal, but only this overload is virtual, so a subclass can return
		/// a different, resolved result.
		/// </summary>
		internal virtual SingleBorderData? GetBorderInternal(IndividualBorder selector)
		{
			return this.GetBorder(false)[selector];
		}

		public virtual SingleBorderData? GetBorder(IndividualBorder selector)
		{
			return this.GetBorderInternal(selector);
		}

		internal SingleBorderData? GetBorderUnresolvedInternal(IndividualBorder selector)
		{
			return this.GetBorder(false)[selector];
		}

		public virtual SingleBorderData? GetBorderUnresolved(IndividualBorder selector)
		{
			return this.GetBorderUnresolvedInternal(selector);
		}

		/// <summary>
		/// Single edges are written on a writable border copy and, unlike whole-border assignment,
		/// bypass the cache.
		/// </summary>
		internal virtual void SetBorderInternal(IndividualBorder selector, SingleBorderData? value)
		{
			this.GetBorder(true).Set(selector, value);
		}

		public virtual void SetBorder(IndividualBorder selector, SingleBorderData? value)
		{
			this.SetBorderInternal(selector, value);
		}

		internal virtual void SetBorderInternal(MultipleBorders selector, SingleBorderData? value)
		{
			this.GetBorder(true).Set(selector, value);
		}

		public virtual void SetBorder(MultipleBorders selector, SingleBorderData? value)
		{
			this.SetBorderInternal(selector, value);
		}

		#endregion

		IBorderHandler IStyleHandler.Border
		{
			get { return this; }
		}

		BorderData IBorderHandler.Get()
		{
			return this.GetBorder();
		}

		void IBorderHandler.Set(BorderData value)
		{
			this.SetBorder(value);
		}

		SingleBorderData? IBorderHandler.Get(IndividualBorder selector)
		{
			return this.GetBorder(selector);
		}

		SingleBorderData? IBorderHandler.GetUnresolved(IndividualBorder selector)
		{
			return this.GetBorderUnresolved(selector);
		}

		void IBorderHandler.Set(IndividualBorder selector, SingleBorderData? value)
		{
			this.SetBorder(selector, value);
		}

		void IBorderHandler.Set(MultipleBorders selector, SingleBorderData? value)
		{
			this.SetBorder(selector, value);
		}

		#endregion

		#region CellFormatData

		/// <summary>
		/// Applies the copy-on-write rule at the top level: a writable request replaces a frozen or
		/// inherited cell format in the holder with its clone before any part is touched.
		/// </summary>
		private CellFormatData GetCellFormat(bool writeable)
		{
			return GetFormat(writeable, this.CellFormatHolder);
		}

		internal virtual CellFormatData GetCellFormatInternal()
		{
			return this.GetCellFormat(false);
		}

		/// <summary>
		/// The held cell format is passed through FormatCache.Cache before it is returned.
		/// </summary>
		public virtual CellFormatData GetCellFormat()
		{
			return this.Cache.Cache(this.GetCellFormatInternal());
		}

		/// <summary>
		/// Stores the value as given; importing and null replacement happen in the public overload.
		/// </summary>
		internal virtual void SetCellFormatInternal(CellFormatData value)
		{
			this.CellFormatHolder.Item = value;
		}

		/// <summary>
		/// A null value becomes the collection's empty format, and the value is imported into this
		/// collection first, so the holder refers to the imported instance rather than the caller's
		/// object.
		/// </summary>
		public virtual void SetCellFormat(CellFormatData value)
		{
			this.SetCellFormatInternal(this.Styles.Import(value ?? this.EmptyFormat, true));
		}

		/// <summary>
		/// Flags choose which parts come from the new value; each part whose flag is clear is
		/// copied from the current cell format, so its old setting survives. For example, with only
		/// CellFormatFlags.Font set, the new font is kept while number, alignment, border, fill and
		/// protection come from the existing format.
		/// </summary>
		internal virtual void SetCellFormatInternal(CellFormatData value, CellFormatFlags flags)
		{
			// When every flag is set nothing needs keeping, so the transfers are skipped and the
			// value replaces the format outright.
			if ((flags & CellFormatFlags.All) != CellFormatFlags.All)
			{
				// Both are read before the holder is overwritten below, because the transfers need
				// the old format and whether it was inherited.
				var sourceFormat = this.CellFormatHolder.Item;
				var sourceInherited = this.CellFormatHolder.IsInherited;
				TransferFormat<NumberData>(flags, CellFormatFlags.Number, sourceInherited, sourceFormat, value);
				TransferFormat<AlignmentData>(flags, CellFormatFlags.Alignment, sourceInherited, sourceFormat, value);
				TransferFormat<FontData>(flags, CellFormatFlags.Font, sourceInherited, sourceFormat, value);
				TransferFormat<BorderData>(flags, CellFormatFlags.Border, sourceInherited, sourceFormat, value);
				TransferFormat<FillData>(flags, CellFormatFlags.Fill, sourceInherited, sourceFormat, value);
				TransferFormat<ProtectionData>(flags, CellFormatFlags.Protection, sourceInherited, sourceFormat, value);
			}
			this.CellFormatHolder.Item = value;
		}

		public virtual void SetCellFormat(CellFormatData value, CellFormatFlags flags)
		{
			// The imported format is cloned because TransferFormat writes parts into it; without
			// the clone those writes would change the instance Import returned.
			this.SetCellFormatInternal(this.Styles.Import(value ?? this.EmptyFormat, true).Clone(), flags);
		}

		#region Selectors

		internal TValue GetCellFormatInternal<TValue>(Converter<CellFormatData, TValue> selector)
		{
			return selector(this.GetCellFormat(false));
		}

		public virtual TValue GetCellFormat<TValue>(Converter<CellFormatData,TValue> selector)
		{
			if (selector == null)
				throw new ArgumentNullException("selector");

			return this.GetCellFormatInternal(selector);
		}

		/// <summary>
		/// The action receives a writable cell format, which has already replaced a frozen or
		/// inherited one in the holder.
		/// </summary>
		internal void SetCellFormatInternal(Action<CellFormatData> action)
		{
			action(this.GetCellFormat(true));
		}

		public virtual void SetCellFormat(Action<CellFormatData> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			this.SetCellFormatInternal(action);
		}

		#endregion

		CellFormatData IFormatHandler<CellFormatData>.Get()
		{
			return this.GetCellFormat();
		}

		void IFormatHandler<CellFormatData>.Set(CellFormatData value)
		{
			this.SetCellFormat(value);
		}

		void IStyleHandler.Set(CellFormatData value, CellFormatFlags flags)
		{
			this.SetCellFormat(value, flags);
		}

		TValue IFormatHandler<CellFormatData>.Get<TValue>(Converter<CellFormatData, TValue> selector)
		{
			return this.GetCellFormat(selector);
		}

		void IFormatHandler<CellFormatData>.Set(Action<CellFormatData> action)
		{
			this.SetCellFormat(action);
		}

		/// <summary>
		/// Read from the uncached cell format held by the holder.
		/// </summary>
		internal virtual bool IsDefaultFontInternal
		{
			get { return this.GetCellFormatInternal().IsDefaultFont; }
		}

		public virtual bool IsDefaultFont
		{
			get { return this.IsDefaultFontInternal; }
		}

		internal virtual bool IsDefaultInternal
		{
			get { return this.GetCellFormatInternal().IsDefault; }
		}

		public virtual bool IsDefault
		{
			get { return this.IsDefaultInternal; }
		}

		/// <summary>
		/// The base handler reports a non-differential format; subclasses may override this.
		/// </summary>
		public virtual bool IsDifferential
		{
			get { return false; }
		}

		#endregion

		/// <summary>
		/// Color scheme, cache and empty format all come from the style collection, so handlers
		/// sharing a collection share them.
		/// </summary>
		public ColorScheme Colors
		{
			get { return this.Styles.Colors; }
		}

		protected FormatCache Cache
		{
			get { return this.Styles.Cache; }
		}

		protected CellFormatData EmptyFormat
		{
			get { return this.Styles.EmptyFormat; }
		}

		protected CellFormatData NormalFormat
		{
			get { return this.Styles.Normal.CellFormat; }
		}

		#region ClearCellFormat

		/// <summary>
		/// An inherited format that already reports IsDefault is left in place; any other format,
		/// including a default one the holder owns, is replaced by the empty format.
		/// </summary>
		internal virtual void ClearCellFormatInternal()
		{
			if (!this.CellFormatHolder.IsInherited || !this.CellFormatHolder.Item.IsDefault)
			{
				// Notice that the CellFormatHolder.IsInherited property is not updated.
				this.CellFormatHolder.Item = this.EmptyFormat;
			}
		}

		public virtual void ClearCellFormat()
		{
			this.ClearCellFormatInternal();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Copies one part from source to destination only when its flag is clear. A part taken
		/// from an inherited cell format, or itself inherited, is cloned unless frozen, so the
		/// destination does not share a mutable inherited instance. Frozen parts are shared as they
		/// are.
		/// </summary>
		private static void TransferFormat<TFormat>(CellFormatFlags flags, CellFormatFlags offFlag,
			bool sourceInherited, IFormatHolder<TFormat> source, IFormatHolder<TFormat> destination)
			where TFormat : FormatData<TFormat>
		{
			if ((flags & offFlag) == 0)
			{
				var format = source.Item;
				if (sourceInherited || source.IsInherited)
				{
					if (!format.IsFrozen)
						format = format.Clone();
				}
				destination.Item = format;
			}
		}

		/// <summary>
		/// Core copy-on-write step behind every getter. Reads return the held instance unchanged.
		/// Writes replace a frozen or inherited item with a clone and store it back, so the caller
		/// can modify the returned object and the change belongs to this holder alone.
		/// </summary>
		private static TFormat GetFormat<TFormat>(bool writeable, IFormatHolder<TFormat> formatHolder)
			where TFormat : FormatData<TFormat>
		{
			var item = formatHolder.Item;
			if (writeable && (item.IsFrozen || formatHolder.IsInherited))
			{
				item = item.Clone();
				// Storing the clone back is what makes later reads see the caller's changes;
				// without it those edits would be lost.
				formatHolder.Item = item;
			}
			return item;
		}

		#endregion

		#region FillData

		/// <summary>
		/// Fill follows the same read, cache and copy-on-write pattern as alignment.
		/// </summary>
		private FillData GetFill(bool writeable)
		{
			return GetFormat<FillData>(writeable, this.GetCellFormat(writeable));
		}

		internal FillData GetFillInternal()
		{
			return this.GetFill(false);
		}

		public virtual FillData GetFill()
		{
			return this.Cache.CacheFill(this.GetFillInternal());
		}

		internal void SetFillInternal(FillData value)
		{
			this.GetCellFormat(true).Fill = value;
		}

		public virtual void SetFill(FillData value)
		{
			this.SetFillInternal(this.Cache.CacheFill(value));
		}

		#region Selectors

		internal TValue GetFillInternal<TValue>(Converter<FillData, TValue> selector)
		{
			return selector(this.GetFill(false));
		}

		public virtual TValue GetFill<TValue>(Converter<FillData,TValue> selector)
		{
			if (selector == null)
				throw new ArgumentNullException("selector");

			return this.GetFillInternal(selector);
		}

		internal void SetFillInternal(Action<FillData> action)
		{
			// A frozen or inherited fill is replaced by a clone before the action runs, so the
			// change persists in this owner's format.
			action(this.GetFill(true));
		}

		public virtual void SetFill(Action<FillData> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			this.SetFillInternal(action);
		}

		#endregion

		IFormatHandler<FillData> IStyleHandler.Fill
		{
			get { return this; }
		}

		FillData IFormatHandler<FillData>.Get()
		{
			return this.GetFill();
		}

		void IFormatHandler<FillData>.Set(FillData value)
		{
			this.SetFill(value);
		}

		TValue IFormatHandler<FillData>.Get<TValue>(Converter<FillData, TValue> selector)
		{
			return this.GetFill(selector);
		}

		void IFormatHandler<FillData>.Set(Action<FillData> action)
		{
			this.SetFill(action);
		}

		#endregion

		#region FontData

		/// <summary>
		/// Font follows the same pattern, but its setters are virtual, unlike those of alignment,
		/// fill, number and protection.
		/// </summary>
		private FontData GetFont(bool writeable)
		{
			return GetFormat<FontData>(writeable, this.GetCellFormat(writeable));
		}

		internal FontData GetFontInternal()
		{
			return this.GetFont(false);
		}

		public virtual FontData GetFont()
		{
			return this.Cache.CacheFont(this.GetFontInternal());
		}

		/// <summary>
		/// Virtual, so a subclass can intercept font assignment; the public SetFont passes the
		/// cached value here.
		/// </summary>
		internal virtual void SetFontInternal(FontData value)
		{
			this.GetCellFormat(true).Font = value;
		}

		public virtual void SetFont(FontData value)
		{
			this.SetFontInternal(this.Cache.CacheFont(value));
		}

		#region Selectors

		internal TValue GetFontInternal<TValue>(Converter<FontData, TValue> selector)
		{
			return selector(this.GetFont(false));
		}

		public virtual TValue GetFont<TValue>(Converter<FontData, TValue> selector)
		{
			if (selector == null)
				throw new ArgumentNullException("selector");

			return this.GetFontInternal(selector);
		}

		/// <summary>
		/// Also overridable; the action receives a writable font from the copy-on-write path.
		/// </summary>
		internal virtual void SetFontInternal(Action<FontData> action)
		{
			action(this.GetFont(true));
		}

		public virtual void SetFont(Action<FontData> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			this.SetFontInternal(action);
		}

		#endregion

		IFormatHandler<FontData> IStyleHandler.Font
		{
			get { return this; }
		}

		FontData IFormatHandler<FontData>.Get()
		{
			return this.GetFont();
		}

		void IFormatHandler<FontData>.Set(FontData value)
		{
			this.SetFont(value);
		}

		TValue IFormatHandler<FontData>.Get<TValue>(Converter<FontData, TValue> selector)
		{
			return this.GetFont(selector);
		}

		void IFormatHandler<FontData>.Set(Action<FontData> action)
		{
			this.SetFont(action);
		}

		#endregion

		#region NumberData

		/// <summary>
		/// Number format uses the same copy-on-write lookup on the number part of the cell format.
		/// </summary>
		private NumberData GetNumber(bool writeable)
		{
			return GetFormat<NumberData>(writeable, this.GetCellFormat(writeable));
		}

		internal NumberData GetNumberInternal()
		{
			return this.GetNumber(false);
		}
		
		public virtual NumberData GetNumber()
		{
			return this.Cache.CacheNumber(this.GetNumberInternal());
		}

		internal void SetNumberInternal(NumberData value)
		{
			this.GetCellFormat(true).Number = value;
		}

		public virtual void SetNumber(NumberData value)
		{
			// The value is passed through CacheNumber before it is stored, just as the other parts
			// use their own cache methods.
			this.SetNumberInternal(this.Cache.CacheNumber(value));
		}

		#region Selectors

		internal TValue GetNumberInternal<TValue>(Converter<NumberData, TValue> selector)
		{
			return selector(this.GetNumber(false));
		}

		public virtual TValue GetNumber<TValue>(Converter<NumberData,TValue> selector)
		{
			if (selector == null)
				throw new ArgumentNullException("selector");

			return this.GetNumberInternal(selector);
		}

		internal void SetNumberInternal(Action<NumberData> action)
		{
			// The action edits a writable number part, never a frozen or inherited original.
			action(this.GetNumber(true));
		}

		public virtual void SetNumber(Action<NumberData> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			this.SetNumberInternal(action);
		}

		#endregion

		IFormatHandler<NumberData> IStyleHandler.Number
		{
			get { return this; }
		}

		NumberData IFormatHandler<NumberData>.Get()
		{
			return this.GetNumber();
		}

		void IFormatHandler<NumberData>.Set(NumberData value)
		{
			this.SetNumber(value);
		}

		TValue IFormatHandler<NumberData>.Get<TValue>(Converter<NumberData, TValue> selector)
		{
			return this.GetNumber(selector);
		}

		void IFormatHandler<NumberData>.Set(Action<NumberData> action)
		{
			this.SetNumber(action);
		}

		#endregion

		#region ProtectionData

		/// <summary>
		/// Protection follows the same read, cache and copy-on-write pattern as the other parts.
		/// </summary>
		private ProtectionData GetProtection(bool writeable)
		{
			return GetFormat<ProtectionData>(writeable, this.GetCellFormat(writeable));
		}

		internal ProtectionData GetProtectionInternal()
		{
			return this.GetProtection(false);
		}

		public virtual ProtectionData GetProtection()
		{
			return this.Cache.CacheProtection(this.GetProtectionInternal());
		}

		internal void SetProtectionInternal(ProtectionData value)
		{
			this.GetCellFormat(true).Protection = value;
		}

		public virtual void SetProtection(ProtectionData value)
		{
			this.SetProtectionInternal(this.Cache.CacheProtection(value));
		}

		#region Selectors

		internal TValue GetProtectionInternal<TValue>(Converter<ProtectionData, TValue> selector)
		{
			return selector(this.GetProtection(false));
		}

		public virtual TValue GetProtection<TValue>(Converter<ProtectionData,TValue> selector)
		{
			if (selector == null)
				throw new ArgumentNullException("selector");

			return this.GetProtectionInternal(selector);
		}

		internal void SetProtectionInternal(Action<ProtectionData> action)
		{
			// The action receives a writable protection part, cloned first when the held one is
			// frozen or inherited.
			action(this.GetProtection(true));
		}

		public virtual void SetProtection(Action<ProtectionData> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			this.SetProtectionInternal(action);
		}

		#endregion

		IFormatHandler<ProtectionData> IStyleHandler.Protection
		{
			get { return this; }
		}

		ProtectionData IFormatHandler<ProtectionData>.Get()
		{
			return this.GetProtection();
		}

		void IFormatHandler<ProtectionData>.Set(ProtectionData value)
		{
			this.SetProtection(value);
		}

		TValue IFormatHandler<ProtectionData>.Get<TValue>(Converter<ProtectionData, TValue> selector)
		{
			return this.GetProtection(selector);
		}

		void IFormatHandler<ProtectionData>.Set(Action<ProtectionData> action)
		{
			this.SetProtection(action);
		}

		#endregion
	}
}
