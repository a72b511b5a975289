using System;

/// <summary>
///   Represents a dictionary of named options parsed from an argument list, with an optional parent
///   dictionary that is searched when a name is not found.</summary>
internal sealed class Arguments : System.Collections.Generic.Dictionary<System.String, System.String>
{
	/// <summary>
	///   Contains the parent dictionary or <see langword="null"/> when there is no parent dictionary.</summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Arguments parent;

	/// <summary>
	///   Initializes a new instance of the <see cref="Arguments"/> class.</summary>
	public Arguments()
	{
	}

	/// <summary>
	///   Initializes a new instance of the <see cref="Arguments"/> class with the specified parent
	///   dictionary.</summary>
	/// <param name="parent">The parent dictionary.</param>
	public Arguments(Arguments parent)
	{
		this.parent = parent;
	}

	/// <summary>
	///   Gets the parent dictionary or <see langword="null"/> when there is no parent dictionary.</summary>
	public Arguments GetParent()
		=> parent;

	/// <summary>
	///   Fills the dictionary with the options in the specified argument list.</summary>
	/// <param name="args">The argument list.</param>
	public void ParseArguments(System.String[] args)
	{
		// move pointer index to the first non-empty attribute in the array
		System.Int32 i = -1;
		// Leading empty strings are skipped; an array that is empty or all empty returns without
		// adding anything.
		do
		{
			i++;
			// there is nothing to do
			if (i >= args.Length)
				return;
		} while (args[i].Length <= 0);

		// sanity check: first attribute name must start with '-' or '+' char
		var c = args[i][0];
		if (c != '-' && c != '+')
			throw new cgz(ResourceStrings.ResolveString(1898339412) + args[i]);

		// A sign followed by a digit is a number, such as "-5", so it cannot be the first name.
		if (args[i].Length >= 2 && Char.IsDigit(args[i][1]))
			throw new cgz(ResourceStrings.ResolveString(1898339424) + args[i]);

		// iterate over attributes and save them into dictionary
		var buffer = new System.Text.StringBuilder();
		while (i < args.Length)
		{
			// name is single character +/-
			if (args[i].Length <= 1)
				throw new cgz(ResourceStrings.ResolveString(1898339460) + args[i] + ResourceStrings.ResolveString(1898339515));

			// save attribute name
			c = args[i][0];
			// The name keeps its sign here, but the key stored for it drops the first character. A
			// later duplicate name overwrites the earlier value.
			var name = args[i++];
			while (i < args.Length && args[i].Length == 0)
				i++;

			// The buffer is shared across names and cleared for each one.
			buffer.Length = 0;

			// attribute has no parameter
			if (i >= args.Length)
				buffer.Append(c == '-' ? ResourceStrings.ResolveString(1898396541) : ResourceStrings.ResolveString(1898382185));
			else
			{
				// A name with no parameter stores one of two fixed strings that GetBool reads
				// back: "-x" alone reads as true and "+x" alone as false. A "+" name followed by a
				// value throws.
				char c2 = args[i][0];

				// A sign followed by a digit is a negative-number parameter, not a new name, so
				// "-w -3" stores "-3" under "w".
				if (c2 == '-' || c2 == '+')
				{
					if (args[i].Length <= 1)
						throw new cgz(ResourceStrings.ResolveString(1898339489) + args[i] + ResourceStrings.ResolveString(1898339524));

					// next attribute is not a parameter, then act as if we had reached the end of the array
					if (!Char.IsDigit(args[i][1]))
						buffer.Append(c == '-' ? ResourceStrings.ResolveString(1898396541) : ResourceStrings.ResolveString(1898382185));
				}

				// no empty parameters, load parameters
				if (buffer.Length == 0)
				{
					// sanity check: attribute with '+' must have parameter
					if (c == '+')
						throw new cgz(ResourceStrings.ResolveString(1898339574) + name + ResourceStrings.ResolveString(1898339613));

					// save first parameter
					buffer.Append(args[i++]);

					// load the remaining parameters into the string builder
					while (i < args.Length)
					{
						// skip empty parameters
						if (args[i].Length == 0)
							i++;
						else
						{
							// '-' or '+' followed by a non-digit signals a new attribute
							c = args[i][0];
							if (c == '-' || c == '+')
							{
								if (args[i].Length <= 1)
									throw new cgz(ResourceStrings.ResolveString(1898339489) + args[i] + ResourceStrings.ResolveString(1898339524));

								// A digit after the sign continues the parameter list instead of
								// starting a new name.
								if (!Char.IsDigit(args[i][1]))
									break;
							}

							// append next parameter
							buffer.Append(' ');
							// Parameters are joined with single spaces and empty strings are
							// dropped, so "-s a b" stores "a b" under "s".
							buffer.Append(args[i++]);
						}
					}
				}
			}

			// save string in the dictionary
			this[name.Substring(1)] = buffer.ToString();
		}
	}

	/// <summary>
	///   Gets the string stored under the specified name, looking in the parent dictionary when needed.</summary>
	/// <param name="key">The name.</param>
	/// <returns>The stored string or <see langword="null"/> if no such name exists.</returns>
	public System.String FindValue(System.String key)
	{
		// A local entry wins over the parent. Only the direct parent is searched, because its own
		// parent is not consulted.
		if (!TryGetValue(key, out var value))
		{
			if (parent == null || !parent.TryGetValue(key, out value))
				return null;
		}

		return value;
	}

	/// <summary>
	///   Gets the boolean value stored under the specified name.</summary>
	/// <param name="key">The name.</param>
	/// <returns>The boolean value stored under the specified name.</returns>
	/// <exception cref="ArgumentException"><paramref name="key"/> does not exist.</exception>
	public System.Boolean GetBool(System.String key)
	{
		var t = FindValue(key);

		if (t == null)
			throw new System.ArgumentException(ResourceStrings.ResolveString(1898339593) + key);

		// Only the two flag strings are accepted; a name given an ordinary parameter throws here.
		if (t.Equals(ResourceStrings.ResolveString(1898396541)))
			return true;
		if (t.Equals(ResourceStrings.ResolveString(1898382185)))
			return false;

		throw new cgz(ResourceStrings.ResolveString(1898387905) + key + ResourceStrings.ResolveString(1898339631) + t);
	}

	/// <summary>
	///   Gets the <see cref="Int32"/> value stored under the specified name.</summary>
	/// <param name="key">The name.</param>
	/// <returns>The <see cref="Int32"/> value stored under the specified name.</returns>
	/// <exception cref="ArgumentException"><paramref name="key"/> does not exist.</exception>
	/// <exception cref="FormatException">
	///   The stored string is not an <see langword="int"/>.</exception>
	public System.Int32 GetInt(System.String key)
	{
		var t = FindValue(key);

		if (t == null)
			throw new System.ArgumentException(ResourceStrings.ResolveString(1898339593) + key);

		try
		{
			// Parsing uses the current culture. An out-of-range number raises OverflowException,
			// which is not wrapped.
			return Int32.Parse(t);
		}
		catch (System.FormatException e)
		{
			throw new System.FormatException(ResourceStrings.ResolveString(1898387905) + key + ResourceStrings.ResolveString(1898339664) + e.Message);
		}
	}

	/// <summary>
	///   Gets the <see cref="Single"/> value stored under the specified name.</summary>
	/// <param name="key">The name.</param>
	/// <returns>The <see cref="Single"/> value stored under the specified name.</returns>
	/// <exception cref="ArgumentException"><paramref name="key"/> does not exist.</exception>
	/// <exception cref="FormatException">
	///   The stored string is not a number.</exception>
	public System.Single GetFloat(System.String key)
	{
		var t = FindValue(key);

		if (t == null)
			throw new System.ArgumentException(ResourceStrings.ResolveString(1898339593) + key);

		try
		{
			// Parsing uses the current culture, so the decimal separator depends on it.
			return (Single)Single.Parse(t);
		}
		catch (System.FormatException e)
		{
			throw new System.FormatException(ResourceStrings.ResolveString(1898387905) + key + ResourceStrings.ResolveString(1898339705) + e.Message);
		}
	}

	/// <summary>
	///   Checks that every name starting with the specified root character is contained in the list of valid
	///   names.</summary>
	/// <param name="root">The root character.</param>
	/// <param name="names">The list with all the valid names.</param>
	/// <exception cref="ArgumentException">A name is not valid.</exception>
	public void ValidateKeys(System.Char root, System.String[] names)
	{
		System.Collections.IEnumerator enumerator = Keys.GetEnumerator();
		while (enumerator.MoveNext())
		{
			System.String key = (System.String)enumerator.Current;

			// Keys are stored without the sign, so the root is compared with the first character
			// of the stored name. Keys without that root are not checked.
			if (key.Length <= 0 || key[0] != root)
				continue;

			System.Int32 j;

			// check whether the name is contained in the list
			var found = false;
			if (names != null)
			{
				// The match is exact and case-sensitive. When names is null, every checked key
				// fails.
				for (j = names.Length - 1; j >= 0; j--)
				{
					if (key.Equals(names[j]))
					{
						found = true;
						break;
					}
				}
			}

			if (!found)
			{
				throw new System.ArgumentException(ResourceStrings.ResolveString(1898339737) + key
					+ ResourceStrings.ResolveString(1898339720));
			}
		}
	}

	/// <summary>
	///   Checks that every name not starting with one of the specified root characters is contained in the
	///   list of valid names.</summary>
	/// <param name="roots">The root characters whose names need no check.</param>
	/// <param name="names">The list with all the valid names.</param>
	/// <exception cref="ArgumentException">A name is not valid.</exception>
	public void ValidateKeys(System.Char[] roots, System.String[] names)
	{
		System.String key;
		Int32 i;
		System.Collections.IEnumerator enumerator = Keys.GetEnumerator();
		Boolean found;
		var str = new System.String(roots);

		while (enumerator.MoveNext())
		{
			key = (System.String)enumerator.Current;

			// property needs no check
			if (key.Length <= 0 || str.IndexOf(key[0]) != -1)
				continue;

			// check whether the name is contained in the list
			found = false;
			if (names != null)
			{
				for (i = names.Length - 1; i >= 0; i--)
				{
					if (key.Equals(names[i]))
					{
						found = true;
						break;
					}
				}
			}

			if (!found)
			{
				throw new System.ArgumentException(ResourceStrings.ResolveString(1898339737)
					+ key + ResourceStrings.ResolveString(1898339720));
			}
		}
	}

	/// <summary>
	///   Converts a matrix of strings to an array of strings, loading only the first element of each row.</summary>
	/// <param name="matrix">The matrix to convert.</param>
	/// <returns>The array with the first elements of the matrix or <see langword="null"/> if the matrix is
	/// <see langword="null"/>.</returns>
	public static System.String[] FirstElements(System.String[][] matrix)
	{
		if (matrix == null)
			return null;

		var i = matrix.Length;
		var arr = new System.String[i];

		// Every row must hold at least one element; a null or empty row throws.
		while (--i >= 0)
			arr[i] = matrix[i][0];

		return arr;
	}
}
