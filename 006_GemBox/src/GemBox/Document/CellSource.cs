/*
 * Builds a grid of string values from a token list read from an element attribute. Tokens starting
 * with 't' or 'c' select rows or columns through GridBase.bngq. A following value token, which
 * must be one of three fixed strings, is stored for the selected rows, columns or cells, or
 * through __n6a502fc09d2ea791a36e035b as the base value when nothing is selected. With no
 * attribute, or with no base value after parsing, a base value is derived. The query methods
 * compare the base value and the cell values against the same fixed strings.
 */
using System;

namespace GemBox.Document
{
	internal sealed class CellSource : GridBase
	{
		public CellSource(int rows, int cols, byte type) : base(rows, cols, type)
		{
		}

		public CellSource(int _rows, int _cols, byte _type, ConfigContext element) : base(_rows, _cols, _type)
		{
			// A null result means the attribute is absent. The default then depends on the
			// element's flag test, the same test that limits the accepted values below.
			string value = element.__n6cef86b170417ed919a3684d(ResourceStrings.GetString(-1865206164));
			if (value == null)
			{
				if (element.__n7e046e280d56f0945525df71(ResourceStrings.GetString(-1865178806)))
					this.__n6a502fc09d2ea791a36e035b(ResourceStrings.GetString(-1865188870));
				else
					this.__n6a502fc09d2ea791a36e035b(ResourceStrings.GetString(-1865188901));

			}
			else
			{
				ByteText.TokenReader tokenizer = new ByteText.TokenReader(value);
				string token;
				bool[] rows = null;
				bool[] cols = null;
				// state is 0 with nothing selected, 1 with columns, 2 with rows and 3 with both.
				// For tokens t.., c.. and then a value, state goes 2, 3, and each row and column
				// pair flagged true in both arrays gets its own call.
				byte state = 0;
				while (tokenizer.bomz())
				{
					// Tokens are lowercased, so selectors and values match regardless of case, and
					// the value passed on is the lowercased token.
					token = tokenizer.bomx().ToLower();
					switch (token[0])
					{
						case 'c':
							cols = GridBase.bngq(token, this.bngk);
							if (state == 2)
								state = 3;
							else
								state = 1;
							break;

						case 'd':
						case 'e':
						case 'r':
							// A value token must equal one of the three fixed strings, ignoring
							// case. Any other token starting with d, e or r throws.
							if (!token.ToUpper().Equals(ResourceStrings.GetString(-1865188870).ToUpper()) &&
							!token.ToUpper().Equals(ResourceStrings.GetString(-1865188887).ToUpper()) &&
							!token.ToUpper().Equals(ResourceStrings.GetString(-1865188901).ToUpper()))
								throw new ArgumentException(ResourceStrings.GetString(-1865206192) + token);
							else
							{
								// When the element's flag test passes, only the first fixed string
								// is allowed, the same one the default uses in that case.
								if (element.__n7e046e280d56f0945525df71(ResourceStrings.GetString(-1865178806)))
									if (token.ToUpper().Equals(ResourceStrings.GetString(-1865188887).ToUpper()) ||
									token.ToUpper().Equals(ResourceStrings.GetString(-1865188901).ToUpper()))
										throw new ArgumentException(ResourceStrings.GetString(-1865206110));
							}

							if (state == 0)
							{
								this.__n6a502fc09d2ea791a36e035b(token);
							}
							else if (state == 2)
							{
								// Only indices flagged true in the selection array receive the
								// value.
								for (int i = rows.Length - 1; i >= 0; i--)
									if (rows[i])
										this.__n650f120c2b60f189e064cbf6(i, token);
							}
							else if (state == 1)
							{
								for (int i = cols.Length - 1; i >= 0; i--)
									if (cols[i])
										this.__n8536c05ee8079e0b2a1d6054(i, token);

							}
							else
							{
								for (int row = rows.Length - 1; row >= 0; row--)
									for (int col = cols.Length - 1; col >= 0; col--)
										if (rows[row] && cols[col])
											this.__n2f05703ea88f00ca6cc38898(row, col, token);

							}

							// A value ends the selection, so the next selector starts again from
							// state 0.
							state = 0;
							rows = null;
							cols = null;
							break;

						case 't':
							rows = GridBase.bngq(token, this.bngj);
							if (state == 1)
								state = 3;
							else
								state = 2;
							break;

						default:
							throw new ArgumentException(ResourceStrings.GetString(-1865206192) + token);
					}
				}

				// No base value was given, so one is derived from the per-cell codes in bngl.
				if (this.__nc71f1418ac0c47e0e77a2816() == null)
				{
					int count = 0;
					for (int i = _rows - 1; i >= 0; i--)
						for (int j = _cols - 1; j >= 0; j--)
							if (this.bngl[i][j] == 0)
								count += 1;
					// Every cell has a nonzero code, so cell (0,0) supplies the base value and its
					// code decides what is cleared. Code 2 clears the 2s along row 0 and drops
					// bngo[0]. Code 1 clears the 1s down column 0 and drops bngn[0]. Code 3 clears
					// only cell (0,0) and nulls one bngp entry.
					if (count == 0)
					{
						bool isDefault;
						this.__n6a502fc09d2ea791a36e035b(this.__nfffd78629ca7e17da9e93c62(0, 0));
						switch (this.bngl[0][0])
						{
							case 2:
								for (int i = _cols - 1; i >= 0; i--)
									if (this.bngl[0][i] == 2)
										this.bngl[0][i] = 0;
								this.bngo[0] = null;
								isDefault = false;
								break;
							case 1:
								for (int i = _rows - 1; i >= 0; i--)
									if (this.bngl[i][0] == 1)
										this.bngl[i][0] = 0;
								this.bngn[0] = null;
								isDefault = false;
								break;
							case 3:
								isDefault = true;
								break;
							default:
								isDefault = false;
								break;
						}
						if (isDefault)
						{
							this.bngl[0][0] = 0;
							this.bngp[ResourceStrings.GetString(-1865182595)] = null;
						}
					}
					else
					{
						if (element.__n7e046e280d56f0945525df71(ResourceStrings.GetString(-1865178806)))
							this.__n6a502fc09d2ea791a36e035b(ResourceStrings.GetString(-1865188870));
						else
							this.__n6a502fc09d2ea791a36e035b(ResourceStrings.GetString(-1865188901));
					}
				}
			}

		}

		/// <summary>
		/// True only when the base value equals the first fixed string and every bngl code is 0.
		/// </summary>
		public bool IsComplete()
		{
			if (((string)this.__nc71f1418ac0c47e0e77a2816()).Equals(ResourceStrings.GetString(-1865188870)))
			{
				for (int i = this.bngj - 1; i >= 0; i--)
					for (int j = this.bngk - 1; j >= 0; j--)
						if (this.bngl[i][j] != 0)
							return false;
				return true;

			}
			return false;
		}

		/// <summary>
		/// Returns false as soon as any cell, read through __n8406a869fb3f87c6a2d39ec3, equals the
		/// first fixed string.
		/// </summary>
		public bool AllCellsResolved()
		{
			for (int i = this.bngj - 1; i >= 0; i--)
				for (int j = this.bngk - 1; j >= 0; j--)
					if (((string)this.__n8406a869fb3f87c6a2d39ec3(i, j)).Equals(ResourceStrings.GetString(-1865188870)))
						return false;
			return true;
		}

		/// <summary>
		/// Compares the cell value from __nfffd78629ca7e17da9e93c62 with the second fixed string.
		/// IsCellEmpty below does the same with the first.
		/// </summary>
		public bool IsCellMarked(int row, int column)
		{
			if (((string)this.__nfffd78629ca7e17da9e93c62(row, column)).Equals(ResourceStrings.GetString(-1865188887)))
				return true;
			return false;
		}

		public bool IsCellEmpty(int row, int column)
		{
			if (((string)this.__nfffd78629ca7e17da9e93c62(row, column)).Equals(ResourceStrings.GetString(-1865188870)))
				return true;
			return false;
		}
	}
}
