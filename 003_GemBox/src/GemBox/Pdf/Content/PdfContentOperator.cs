using System;

namespace GemBox.Pdf.Content
{
	internal enum PdfContentOperator
	{
		// Graphics state operators: Page 219-223
		w = 'w',
		J = 'J',
		j = 'j',
		/// <summary>
		/// Single-letter names get no high bytes, so codes stay unique only while no longer name
		/// starts with a zero byte.
		/// </summary>
		M = 'M',
		d = 'd',
		ri = 'r' + ('i' << 8),
		i = 'i',
		gs = 'g' + ('s' << 8),

		// Special graphics state: Page 219-223
		q = 'q',
		Q = 'Q',
		cm = 'c' + ('m' << 8),

		// Path construction operators: Page 134-137
		m = 'm',
		l = 'l',
		c = 'c',
		v = 'v',
		y = 'y',
		h = 'h',
		re = 'r' + ('e' << 8),

		// Path painting operators: Page 143-145
		S = 'S',
		s = 's',
		f = 'f',
		/// <summary>
		/// F is an older form of f and is still parsed, so the code has to stay.
		/// </summary>
		[Obsolete("Use f instead.")]
		F = 'F',
		f_star = 'f' + ('*' << 8),
		B = 'B',
		B_star = 'B' + ('*' << 8),
		b = 'b',
		b_star = 'b' + ('*' << 8),
		n = 'n',

		// Clipping paths operators: Page 138-143
		W = 'W',
		W_star = 'W' + ('*' << 8),

		// Text objects: Page 252-253
		BT = 'B' + ('T' << 8),
		ET = 'E' + ('T' << 8),

		// Text state operators: Page 252-256
		Tc = 'T' + ('c' << 8),
		Tw = 'T' + ('w' << 8),
		Tz = 'T' + ('z' << 8),
		TL = 'T' + ('L' << 8),
		Tf = 'T' + ('f' << 8),
		Tr = 'T' + ('r' << 8),
		Ts = 'T' + ('s' << 8),

		// Text positioning operators: Page 254-255
		Td = 'T' + ('d' << 8),
		TD = 'T' + ('D' << 8),
		Tm = 'T' + ('m' << 8),
		T_star = 'T' + ('*' << 8),

		// Text showing operators: Page 255-257
		Tj = 'T' + ('j' << 8),
		/// <summary>
		/// The apostrophe and quote operators are named _apos and _quot because those characters
		/// can't be used in identifiers.
		/// </summary>
		_apos = '\'',
		_quot = '\"',
		TJ = 'T' + ('J' << 8),

		// Type 3 fonts operators: Page 256
		d0 = 'd' + ('0' << 8),
		d1 = 'd' + ('1' << 8),

		// Color operators: Page 146-151
		CS = 'C' + ('S' << 8),
		cs = 'c' + ('s' << 8),
		SC = 'S' + ('C' << 8),
		/// <summary>
		/// SCN and scn share their first two bytes with SC and sc and differ only in the third
		/// byte.
		/// </summary>
		SCN = 'S' + ('C' << 8) | ('N' << 16),
		sc = 's' + ('c' << 8),
		scn = 's' + ('c' << 8) | ('n' << 16),
		G = 'G',
		g = 'g',
		RG = 'R' + ('G' << 8),
		rg = 'r' + ('g' << 8),
		K = 'K',
		k = 'k',

		// Shading patterns operators: Page 175
		sh = 's' + ('h' << 8),

		// Inline image operators: Page 224-229
		BI = 'B' + ('I' << 8),
		ID = 'I' + ('D' << 8),
		EI = 'E' + ('I' << 8),

		// XObject(Image & Form) operators: Page 254
		Do = 'D' + ('o' << 8),

		// Marked content operators: Page: Page 558-559
		MP = 'M' + ('P' << 8),
		DP = 'D' + ('P' << 8),
		BMC = 'B' + ('M' << 8) | ('C' << 16),
		BDC = 'B' + ('D' << 8) | ('C' << 16),
		EMC = 'E' + ('M' << 8) | ('C' << 16),

		// Compatibility operators: Page: 77
		BX = 'B' + ('X' << 8),
		EX = 'E' + ('X' << 8),
	}
}
