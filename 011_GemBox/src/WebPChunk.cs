/*
 * WebP chunk identifiers, each a four-character code with the first character in the top byte, so
 * 'A' 0x41, 'L' 0x4C, 'P' 0x50 and 'H' 0x48 give 0x414C5048.
 */
#nullable disable

enum WebPChunk : uint
{
	/// <summary>
	/// Three-letter codes end in a space, 0x20, which fills the fourth byte.
	/// </summary>
	Vp8 = 'V' << 24 | ('P' << 16) | ('8' << 8) | ' ', // 0x56503820
	Vp8L = 'V' << 24 | ('P' << 16) | ('8' << 8) | 'L', // 0x5650384C
	Vp8X = 'V' << 24 | ('P' << 16) | ('8' << 8) | 'X', // 0x56503858
	Alpha = 'A' << 24 | ('L' << 16) | ('P' << 8) | 'H', // 0x414C5048
	Iccp = 'I' << 24 | ('C' << 16) | ('C' << 8) | 'P', // 0x49434350
	Exif = 'E' << 24 | ('X' << 16) | ('I' << 8) | 'F', // 0x45584946
	Xmp = 'X' << 24 | ('M' << 16) | ('P' << 8) | ' ', // 0x584D5020
	AnimationParameter = 'A' << 24 | ('N' << 16) | ('I' << 8) | 'M', // 0x414E494D
	Animation = 'A' << 24 | ('N' << 16) | ('M' << 8) | 'F', // 0x414E4D46
}
