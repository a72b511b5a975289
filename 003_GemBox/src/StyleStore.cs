/*
 * Shared style accessor that serves as its own format store. It passes values to an inner store,
 * or to a plain in-memory DefaultStore when none is given.
 */
using GemBox.Spreadsheet;

internal sealed class StyleStore : StyleAccessor, IFilterState<StyleOverrides>
{
	private readonly CellStyleCollection cellStyles;
	private readonly IFilterState<StyleOverrides> innerStore;

	public StyleStore(CellStyleCollection cellStyles, IFilterState<StyleOverrides> innerStore)
	{
		this.cellStyles = cellStyles;
		this.innerStore = innerStore ?? new StyleStore.DefaultStore();
	}

	public override bool IsShared()
	{
		return true;
	}

	protected override CellStyleCollection GetCellStyles()
	{
		return cellStyles;
	}

	protected override IFilterState<StyleOverrides> GetFormatStore()
	{
		return this;
	}

	StyleOverrides IFilterState<StyleOverrides>.GetCurrent()
	{
		// When the inner store holds nothing, the collection's default overrides are returned, yet
		// IsEmpty below still reports true.
		return innerStore.GetCurrent() ?? cellStyles.GetDefaultOverrides();
	}

	void IFilterState<StyleOverrides>.SetCurrent(StyleOverrides value)
	{
		innerStore.SetCurrent(value);
	}

	bool IFilterState<StyleOverrides>.IsEmpty()
	{
		return innerStore.GetCurrent() == null;
	}

	/// <summary>
	/// Holds one value in a field; null means empty.
	/// </summary>
	internal sealed class DefaultStore : IFilterState<StyleOverrides>
	{
		private StyleOverrides current;

		public DefaultStore()
		{
		}

		public StyleOverrides GetCurrent()
		{
			return current;
		}

		public void SetCurrent(StyleOverrides value)
		{
			current = value;
		}

		public bool IsEmpty()
		{
			return current == null;
		}
	}
}
