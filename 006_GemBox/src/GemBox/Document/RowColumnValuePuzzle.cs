/*
 * Builds a grid of positive float values from a required element attribute. It uses the same
 * selector scheme and the same base-value derivation as CellSource. A missing attribute throws
 * ArgumentException, and any token that is not a 't' or 'c' selector must parse as a float above
 * zero.
 */
using System;
using System.Globalization;

namespace GemBox.Document
{
	internal sealed class RowColumnValuePuzzle : GridBase
	{
		#region Constructors (2) 

		public RowColumnValuePuzzle(int rows, int cols, byte type) : base(rows, cols, type)
		{
		}

		public RowColumnValuePuzzle(int _rows, int _cols, byte _type, ConfigContext element) : base(_rows, _cols, _type)
		{
			string value = element.__n6cef86b170417ed919a3684d(ResourceStrings.GetString(-1865205791));
			if (value == null)
				throw new ArgumentException(ResourceStrings.GetString(-1865205803));
			else
			{
				ByteText.TokenReader tokenizer = new ByteText.TokenReader(value);
				byte state = 0;
				// Here the local rows holds the 'c' selection, sized by bngk, and cols holds the
				// 't' selection, sized by bngj. So 't' values still go through
				// __n650f120c2b60f189e064cbf6 and 'c' values through __n8536c05ee8079e0b2a1d6054.
				bool[] cols = null;
				bool[] rows = null;
				while (tokenizer.bomz())
				{
					string token = tokenizer.bomx().ToLower();
					switch (token[0])
					{
						case 'c':
							rows = GridBase.bngq(token, this.bngk);
							if (state == 2)
								state = 3;
							else
								state = 1;
							break;
						case 't':
							cols = GridBase.bngq(token, this.bngj);
							if (state == 1)
								state = 3;
							else
								state = 2;
							break;
						default:
							// Any other token is a value. Parsing uses the invariant culture, and
							// the FormatException is turned into an ArgumentException.
							float value1;
							try
							{
								value1 = Single.Parse(token, CultureInfo.InvariantCulture);
							}
							catch (FormatException)
							{
								throw new ArgumentException(ResourceStrings.GetString(-1865206220) + token);
							}
							// "0" and "-1.5" both parse but are rejected here.
							if (value1 <= 0)
								throw new ArgumentException(ResourceStrings.GetString(-1865206245) +
									value1.ToString());
							if (state == 0)
							{
								this.__n6a502fc09d2ea791a36e035b(value1);
							}
							else if (state == 2)
							{
								for (int i = cols.Length - 1; i >= 0; i--)
									if (cols[i])
										this.__n650f120c2b60f189e064cbf6(i, value1);
							}
							else if (state == 1)
							{
								for (int i = rows.Length - 1; i >= 0; i--)
									if (rows[i])
										this.__n8536c05ee8079e0b2a1d6054(i, value1);

							}
							else
							{
								for (int row = cols.Length - 1; row >= 0; row--)
									for (int col = rows.Length - 1; col >= 0; col--)
										if (cols[row] && rows[col])
											this.__n2f05703ea88f00ca6cc38898(row, col, value1);

							}
							// A value ends the selection, so the next selector starts again from
							// state 0.
							state = 0;
							rows = null;
							cols = null;
							break;

					}
				}
				if (this.__nc71f1418ac0c47e0e77a2816() == null)
				{
					int count = 0;
					for (int i = _rows - 1; i >= 0; i--)
						for (int j = _cols - 1; j >= 0; j--)
							if (this.bngl[i][j] == 0)
								count += 1;
					// Every cell has a nonzero code, so cell (0,0) supplies the base value and its
					// code decides the clearing, as in CellSource. Otherwise the base value is
					// parsed from the same attribute of the element returned by
					// __ncf015f57facec75eb80c0f98, and Single.Parse throws ArgumentNullException
					// if that attribute is missing.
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
						this.__n6a502fc09d2ea791a36e035b(Single.Parse(element.__ncf015f57facec75eb80c0f98().__n6cef86b170417ed919a3684d(ResourceStrings.GetString(-1865205791)), CultureInfo.InvariantCulture));
				}

			}

		}

		#endregion Constructors 
	}
}
