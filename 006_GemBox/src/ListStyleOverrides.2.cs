/*
 * SlotAccessor views one index of the owner's _overrides array and falls back to _baseSource when
 * that slot has no override or no level style. Writes take the slot by ref and create a
 * ListLevelOverride in the array on first use. The same slot also acts as a holder for
 * ParagraphProperties and TextStyle, and those setters apply their edit to the list level style
 * through NodeHelpers.InvokeAndDetach. Notifiers come from the base source's document and are null
 * when it has no document.
 */
using System;

internal sealed partial class ListStyleOverrides : IListLevelSource
{
	private sealed class SlotAccessor : IFormatHolder<ListLevelStyle>, IFormatHolder<ParagraphProperties>, IFormatHolder<TextStyle>
	{
		private readonly ListStyleOverrides _owner;
		private readonly int _index;

		public SlotAccessor(ListStyleOverrides owner, int index)
		{
			this._owner = owner;
			this._index = index;
		}

		public object ResolveTarget()
		{
			// An empty slot points callers at the base source instead of the owner.
			if (this._owner._overrides[this._index] == null)
				return this._owner._baseSource;

			return this._owner;
		}

		public int GetIndex() => this._index;

		public void SetValue(int? value) => this.WriteValue(value);

		public int? GetValue()
		{
			ListLevelOverride levelOverride = this._owner._overrides[this.GetIndex()];
			// Example: StartOverride 3 with the level style's StartAt 5 gives 5; a null
			// StartOverride gives null even when the style has a StartAt.
			int? value = levelOverride?.StartOverride;
			if (value.HasValue)
			{
				ListLevelStyle style = levelOverride.LevelStyle;
				if (style != null && style.GetStartAt().HasValue)
					value = style.GetStartAt();
			}
			return value;
		}

		private void WriteValue(int? value)
		{
			// Taken by ref so that a newly created override is stored in the array itself.
			ref ListLevelOverride slot = ref this._owner._overrides[this.GetIndex()];
			ListLevelOverride levelOverride = slot ?? (slot = new ListLevelOverride());
			levelOverride.StartOverride = value;
			ListLevelStyle style = levelOverride.LevelStyle;
			// The style's own StartAt is cleared, because GetValue prefers it and would otherwise
			// hide the value just written.
			if (style != null && style.GetStartAt().HasValue)
				NodeHelpers.InvokeAndDetach<ListLevelStyle>(this, s => s.SetStartAt(null));
		}

		public IFormatSource<ParagraphProperties> AsDdgSource() => this;

		public IFormatSource<TextStyle> AsGelSource() => this;

		public bool TryResolve<U>(Func<ListLevelStyle, U> selector, out U value)
		{
			ListLevelStyle style = this._owner._overrides[this.GetIndex()]?.LevelStyle;
			if (style != null)
			{
				value = selector(style);
				// A level style in the slot decides alone: a null result returns false and does
				// not fall back to the base source.
				return value != null;
			}

			return this._owner._baseSource[this.GetIndex()].TryResolve(selector, out value);
		}

		public ListLevelStyle GetNode()
		{
			// Tries the override's style, then the base level, then the base default level.
			ListLevelStyle style = this._owner._overrides[this.GetIndex()]?.LevelStyle ?? this._owner._baseSource.GetLevel(this.GetIndex());
			if (style == null)
				style = this._owner._baseSource.GetDefaultLevel();
			return style;
		}

		public void SetNode(ListLevelStyle style)
		{
			ref ListLevelOverride slot = ref this._owner._overrides[this.GetIndex()];
			(slot ?? (slot = new ListLevelOverride())).LevelStyle = style;
		}

		public StyleDescriptor<ListLevelStyle> GetNotifier()
		{
			if (this._owner._baseSource.Document != null)
				return this._owner._baseSource.Document.GetStyleDescriptors().GetListLevelDescriptor();

			return null;
		}

		void IFormatHolder<ParagraphProperties>.SetNode(ParagraphProperties value)
		{
			NodeHelpers.InvokeAndDetach<ListLevelStyle>(this, s => s.SetIndentation(value));
		}

		StyleDescriptor<ParagraphProperties> IFormatHolder<ParagraphProperties>.GetNotifier()
		{
			if (this._owner._baseSource.Document != null)
				return this._owner._baseSource.Document.GetStyleDescriptors().GetParagraphDescriptor();

			return null;
		}

		void IFormatHolder<TextStyle>.SetNode(TextStyle value)
		{
			NodeHelpers.InvokeAndDetach<ListLevelStyle>(this, s => s.SetShading(value));
		}

		StyleDescriptor<TextStyle> IFormatHolder<TextStyle>.GetNotifier() =>
			this._owner._baseSource.Document?.GetStyleDescriptors().GetTextDescriptor();
	}
}
