/*
 * Names an array of CacheEntry items indexed by FontSimulation. The constructor calls unk with
 * this set on each entry whose uni() is null, then keeps the array as given.
 */
using System.Runtime.CompilerServices;

internal sealed partial class NamedResourceSet
{
	internal int index;

	private readonly string name;

	internal NamedResourceSet(string name, CacheEntry[] fonts)
	{
		this.name = name;
		for (int i = 0; i < fonts.Length; i++)
		{
			CacheEntry item = fonts[i];
			if (item.uni() == null)
			{
				item.unk(this);
			}
		}
		this.ainc = fonts;
	}

	public string GetName()
	{
		return this.name;
	}

	[IndexerName("Font")]
	public CacheEntry this[FontSimulation series]
	{
		get
		{
			// The enum value is used directly as the array index, so each FontSimulation value
			// must fall within the array passed to the constructor.
			return this.ainc[(int)series];
		}
	}

	public sealed override string ToString()
	{
		return this.GetName();
	}
}
