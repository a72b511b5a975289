/*
 * Parses tile sizes from a configuration string into a grid of width–height pairs and tracks the
 * largest width and height ever stored. Tokens starting with c or t choose which positions the
 * next pair fills. Each pair is validated and stored through Add, Replace, Insert or Assign, all
 * overridden here to update the maxima. GetLevelWidth and GetLevelHeight read a stored pair back
 * by the given selector.
 */
using System;

internal sealed class TileSizeLayout : GridBase
{
	private int maxWidth;

	private int maxHeight;

	public TileSizeLayout(int tileWidth, int tileLength, byte fillOrder) : base(tileWidth, tileLength, fillOrder) { }

	public TileSizeLayout(int tileWidth, int tileLength, byte fillOrder, ConfigContext config) : base(tileWidth, tileLength, fillOrder)
	{
		var addSizes = true;
		var strValues = new ByteText.TokenReader(config.__n6cef86b170417ed919a3684d(ResourceStrings.GetString(-1865191996)));
		byte state = default;
		bool[] maxTags = null, slices = null;
		string currStr = null;
		// state becomes 1 after a c token, 2 after a t token and 3 after both in either order. It
		// resets to 0 after each pair, so a prefix applies only to the pair that follows it.
		while (strValues.bomz())
		{
			currStr = strValues.bomx();
			switch (currStr[0])
			{
				case 'c':
					maxTags = bngq(currStr, bngk);
					if (state == 2)
						state = 3;
					else
						state = 1;

					continue;

				case 't':
					slices = bngq(currStr, bngj);
					if (state == 1)
						state = 3;
					else
						state = 2;

					continue;
			}

			// Any other token must start with a digit; it is read as a width, and the token after
			// it as the height.
			if (!char.IsDigit(currStr[0]))
				throw new ArgumentException(ResourceStrings.GetString(-1865183086) + currStr);

			var currWidLen = new int[2];
			try
			{
				currWidLen[0] = int.Parse(currStr);
				if (currWidLen[0] > ads.szf)
					throw new ArgumentException(ResourceStrings.GetString(-1865192394) + ads.szf.ToString());
				if (currWidLen[0] < ads.sze)
					throw new ArgumentException(ResourceStrings.GetString(-1865192322) + ads.sze.ToString());
				// Each side must be a power of two between ads.sze and ads.szf. For example, 48
				// fails because 1 << Log2Floor(48) is 32, while 64 passes.
				if (currWidLen[0] != 1 << NumberMath.Log2Floor(currWidLen[0]))
					throw new ArgumentException(ResourceStrings.GetString(-1865192263));
			}
			catch (FormatException) { throw new ArgumentException(ResourceStrings.GetString(-1865192220)); }

			// A missing height token shows up as ArgumentOutOfRangeException from bomx and is
			// rethrown as ArgumentException.
			try { currStr = strValues.bomx(); }
			catch (ArgumentOutOfRangeException) { throw new ArgumentException(ResourceStrings.GetString(-1865194705)); }
			try
			{
				currWidLen[1] = int.Parse(currStr);
				if (currWidLen[1] > ads.szf)
					throw new ArgumentException(ResourceStrings.GetString(-1865194642) + ads.szf.ToString());
				if (currWidLen[1] < ads.sze)
					throw new ArgumentException(ResourceStrings.GetString(-1865194603) + ads.sze.ToString());
				if (currWidLen[1] != 1 << NumberMath.Log2Floor(currWidLen[1]))
					throw new ArgumentException(ResourceStrings.GetString(-1865194529));
				// The area check multiplies both accepted sides; for example, 64 by 64 needs
				// ads.szg to be at least 4096.
				if (currWidLen[0] * currWidLen[1] > ads.szg)
					throw new ArgumentException(ResourceStrings.GetString(-1865194983) + ads.szg.ToString());
			}
			catch (FormatException) { throw new ArgumentException(ResourceStrings.GetString(-1865194818)); }

			if (currWidLen[0] > maxWidth)
				maxWidth = currWidLen[0];
			if (currWidLen[1] > maxHeight)
				maxHeight = currWidLen[1];
			// The first pair is also added once as an extra entry before the state dispatch,
			// whatever its prefix.
			if (addSizes)
			{
				Add(currWidLen);
				addSizes = false;
			}
			// Flags are visited from the last index down. State 1 replaces at each set c flag, 2
			// inserts at each set t flag, 3 assigns at every set (t, c) index pair, and 0 appends.
			switch (state)
			{
				case 1:
					for (int i = maxTags.Length - 1; i >= 0; i--)
					{
						if (maxTags[i])
							Replace(i, currWidLen);
					}
					break;
				case 2:
					for (int i = slices.Length - 1; i >= 0; i--)
					{
						if (slices[i])
							Insert(i, currWidLen);
					}
					break;
				case 3:
					for (int i = slices.Length - 1; i >= 0; i--)
					{
						for (int j = maxTags.Length - 1; j >= 0; j--)
						{
							if (slices[i] && maxTags[j])
								Assign(i, j, currWidLen);
						}
					}
					break;
				default:
					Add(currWidLen);
					break;
			}
			state = 0;
		}
	}

	/// <summary>
	/// Gets the maximum tile width in pixel value that is supported from this table.
	/// </summary>
	/// <returns>Returns the value.</returns>
	public int GetWidth()
	{
		return maxWidth;
	}

	/// <summary>
	/// Gets the maximum tile length in pixel value that is supported from this table.
	/// </summary>
	/// <returns>Returns the value.</returns>
	public int GetHeight()
	{
		return maxHeight;
	}

	/// <summary>
	/// Gets the tile width in pixel value from this table that support the specified image parameters.
	/// </summary>
	/// <returns>Returns the value.</returns>
	public int GetLevelWidth(byte bitsPerPixel, int maxTags, int slices)
	{
		int[] widLen = null;
		switch (bitsPerPixel)
		{
			case 0:
				widLen = (int[])__nc71f1418ac0c47e0e77a2816();
				break;
			case 1:
				widLen = (int[])__n43b470adb4b2063e537b8ffe(slices);
				break;
			case 2:
				widLen = (int[])__nf53275bb43c5499296fb3449(maxTags);
				break;
			case 3:
				widLen = (int[])__nfffd78629ca7e17da9e93c62(maxTags, slices);
				break;
		}
		// A bitsPerPixel outside 0 to 3 leaves widLen null, so indexing it throws
		// NullReferenceException.
		return widLen[0];
	}

	/// <summary>
	/// Gets the tile length in pixel value from this table that support the specified image parameters.
	/// </summary>
	/// <returns>Returns the value.</returns>
	public int GetLevelHeight(byte bitsPerPixel, int maxTags, int slices)
	{
		int[] widLen = null;
		switch (bitsPerPixel)
		{
			case 0:
				widLen = (int[])__nc71f1418ac0c47e0e77a2816();
				break;
			case 1:
				widLen = (int[])__n43b470adb4b2063e537b8ffe(slices);
				break;
			case 2:
				widLen = (int[])__nf53275bb43c5499296fb3449(maxTags);
				break;
			case 3:
				widLen = (int[])__nfffd78629ca7e17da9e93c62(maxTags, slices);
				break;
		}
		return widLen[1];
	}

	public override void Add(object value)
	{
		base.Add(value);
		UpdateMaximums((int[])value);
	}

	public override void Insert(int index, object value)
	{
		base.Insert(index, value);
		UpdateMaximums((int[])value);
	}

	public override void Replace(int index, object value)
	{
		base.Replace(index, value);
		UpdateMaximums((int[])value);
	}

	public override void Assign(int row, int column, object value)
	{
		base.Assign(row, column, value);
		UpdateMaximums((int[])value);
	}

	/// <summary>
	/// The maxima only grow, so replacing a large pair with a smaller one does not lower them.
	/// </summary>
	private void UpdateMaximums(int[] size)
	{
		if (size[0] > maxWidth)
		{
			maxWidth = size[0];
		}
		if (size[1] > maxHeight)
		{
			maxHeight = size[1];
		}
	}
}
