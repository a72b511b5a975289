/*
 * Encodes rows of one-byte pixels as CCITT one-dimensional run lengths, appending codes through
 * the base class's AddToData11Bits. In the default mode each block starts with EOL and each row
 * ends with EOL. In byte-aligned mode there are no EOLs, and each row is padded by Align.
 * EncodingScheme reports which of the two schemes was chosen at construction. Runs alternate
 * between white and black, and every row starts with a white run.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.Presentation
{
	internal sealed class CcittFaxEncoder : CcittTiffDataSource
	{
		#region Instance fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool isEncodedByteAlign;

		#endregion

		#region Constructors

		public CcittFaxEncoder(Stream dataStream, MemoryPool source, int widthInPixels, int heightInPixels, bool isEncodedByteAlign = false)
			: base(dataStream, source, widthInPixels, heightInPixels)
		{
			this.isEncodedByteAlign = isEncodedByteAlign;
		}

		#endregion

		#region Instance methods

		public override ColorSettings EncodingScheme
		{
			get
			{
				return !this.isEncodedByteAlign ? ColorSettings.CcittGroup3Fax : ColorSettings.Ccitt1D;
			}
		}

		protected override void Encode(Span<byte> sourceLine, int rows, Span<byte> destination)
		{
			if (!this.isEncodedByteAlign)
			{
				this.AddToData11Bits(12, 0b_000_000_000_001, destination); // EOL
			}

			for (int jj = 0; jj < rows; jj++)
			{
				bool isWhite = true;
				bool isFirstWhite = true;
				int index = 0;

				// Rows lie back to back in sourceLine, each GetWidthInPixels() bytes long.
				Span<byte> line = sourceLine.Slice(jj * this.GetWidthInPixels(), this.GetWidthInPixels());

				while (index < this.GetWidthInPixels())
				{
					uint runLength = 0;

					// Counts the current colour's run from index, where 255 is white and 0 is
					// black. Any other value ends a run of either colour.
					for (int i = index; i < this.GetWidthInPixels(); i++)
					{
						if (isWhite && line[i] != 255)
						{
							break;
						}
						else if (isWhite && line[i] == 255)
						{
							runLength++;
						}
						else if (!isWhite && line[i] != 0)
						{
							break;
						}
						else if (!isWhite && line[i] == 0)
						{
							runLength++;
						}
					}

					// A row that opens with black still needs a leading white run. This emits the
					// 8-bit white code for a zero-length run and switches to black without
					// advancing index.
					if (isFirstWhite && runLength == 0)
					{
						this.AddToData11Bits(8, 0b_0011_0101, destination);
						isWhite = false;
						isFirstWhite = false;
					}
					else
					{
						// Run-length code for 0-63.
						if (runLength <= 63)
						{
							uint code2 = Ccitt1DencodingTable0(runLength, out uint code1, isWhite);

							this.AddToData11Bits(code1, code2, destination);

							index += (int)runLength;
						}
						// Run-length code 64-2560.
						else
						{
							// Longer runs get a makeup code for the rounded length. The continue
							// keeps the colour unchanged, so the remainder of the run is counted
							// again and encoded with a terminating code of the same colour.
							runLength = Ccitt1DRound(runLength);

							uint code2 = Ccitt1DencodingTable1(runLength, out uint code1, isWhite);

							this.AddToData11Bits(code1, code2, destination);

							index += (int)runLength;

							// If the makeup code reaches the row end exactly, a zero-length
							// terminating code of the same colour follows: 8 bits for white, 10
							// for black.
							if (index == this.GetWidthInPixels())
							{
								if (isWhite)
								{
									this.AddToData11Bits(8, 0b_0011_0101, destination);
								}
								else
								{
									this.AddToData11Bits(10, 0b_00_0011_0111, destination);
								}
							}

							continue;
						}

						isFirstWhite = false;
						isWhite = !isWhite;
					}
				}

				// Every row ends here, either with byte alignment or with an EOL, depending on the
				// mode.
				this.AddPaddingToTheDataArray(destination);
			}
		}

		private void AddPaddingToTheDataArray(Span<byte> destination)
		{
			if (this.isEncodedByteAlign)
			{
				this.Align();
				return;
			}
			this.AddToData11Bits(12, 0b_000_000_000_001, destination); // EOL
		}

		#endregion
	}
}
