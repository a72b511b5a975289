using System;

namespace GemBox.Pdf.Content
{
	internal enum PdfContentOperator
	{
		// Graphics state operators: Page 219-223
		w = (ushort)'w',
		J = (ushort)'J',
		j = (ushort)'j',
		/// <summary>
		/// Single-letter names get no high bytes, so codes stay unique only while no longer name
		/// starts with a zero byte.
		/// </summary>
		M = (ushort)'M',
		d = (ushort)'d',
		ri = (ushort)'r' + (((ushort)'i') << 8),
		i = (ushort)'i',
		gs = (ushort)'g' + (((ushort)'s') << 8),

		// Special graphics state: Page 219-223
		q = (ushort)'q',
		Q = (ushort)'Q',
		cm = (ushort)'c' + (((ushort)'m') << 8),

		// Path construction operators: Page 134-137
		m = (ushort)'m',
		l = (ushort)'l',
		c = (ushort)'c',
		v = (ushort)'v',
		y = (ushort)'y',
		h = (ushort)'h',
		re = (ushort)'r' + (((ushort)'e') << 8),

		// Path painting operators: Page 143-145
		S = (ushort)'S',
		s = (ushort)'s',
		f = (ushort)'f',
		/// <summary>
		/// F is an older form of f and is still parsed, so the code has to stay.
		/// </summary>
		[Obsolete("Use f instead.")]
		F = (ushort)'F',
		f_star = (ushort)'f' + (((ushort)'*') << 8),
		B = (ushort)'B',
		B_star = (ushort)'B' + (((ushort)'*') << 8),
		b = (ushort)'b',
		b_star = (ushort)'b' + (((ushort)'*') << 8),
		n = (ushort)'n',

		// Clipping paths operators: Page 138-143
		W = (ushort)'W',
		W_star = (ushort)'W' + (((ushort)'*') << 8),

		// Text objects: Page 252-253
		BT = (ushort)'B' + (((ushort)'T') << 8),
		ET = (ushort)'E' + (((ushort)'T') << 8),

		// Text state operators: Page 252-256
		Tc = (ushort)'T' + (((ushort)'c') << 8),
		Tw = (ushort)'T' + (((ushort)'w') << 8),
		Tz = (ushort)'T' + (((ushort)'z') << 8),
		TL = (ushort)'T' + (((ushort)'L') << 8),
		Tf = (ushort)'T' + (((ushort)'f') << 8),
		Tr = (ushort)'T' + (((ushort)'r') << 8),
		Ts = (ushort)'T' + (((ushort)'s') << 8),

		// Text positioning operators: Page 254-255
		Td = (ushort)'T' + (((ushort)'d') << 8),
		TD = (ushort)'T' + (((ushort)'D') << 8),
		Tm = (ushort)'T' + (((ushort)'m') << 8),
		T_star = (ushort)'T' + (((ushort)'*') << 8),

		// Text showing operators: Page 255-257
		Tj = (ushort)'T' + (((ushort)'j') << 8),
		/// <summary>
		/// The apostrophe and quote operators are named _apos and _quot because those characters
		/// can't be used in identifiers.
		/// </summary>
		_apos = '\'',
		_quot = '\"',
		TJ = (ushort)'T' + (((ushort)'J') << 8),

		// Type 3 fonts operators: Page 256
		d0 = (ushort)'d' + (((ushort)'0') << 8),
		d1 = (ushort)'d' + (((ushort)'1') << 8),

		// Color operators: Page 146-151
		CS = (ushort)'C' + (((ushort)'S') << 8),
		cs = (ushort)'c' + (((ushort)'s') << 8),
		SC = (ushort)'S' + (((ushort)'C') << 8),
		/// <summary>
		/// SCN and scn share their first two bytes with SC and sc and differ only in the third
		/// byte.
		/// </summary>
		SCN = (ushort)'S' + (((ushort)'C') << 8) | (((ushort)'N') << 16),
		sc = (ushort)'s' + (((ushort)'c') << 8),
		scn = (ushort)'s' + (((ushort)'c') << 8) | (((ushort)'n') << 16),
		G = (ushort)'G',
		g = (ushort)'g',
		RG = (ushort)'R' + (((ushort)'G') << 8),
		rg = (ushort)'r' + (((ushort)'g') << 8),
		K = (ushort)'K',
		k = (ushort)'k',

		// Shading patterns operators: Page 175
		sh = (ushort)'s' + (((ushort)'h') << 8),

		// Inline image operators: Page 224-229
		BI = (ushort)'B' + (((ushort)'I') << 8),
		ID = (ushort)'I' + (((ushort)'D') << 8),
		EI = (ushort)'E' + (((ushort)'I') << 8),

		// XObject(Image & Form) operators: Page 254
		Do = (ushort)'D' + (((ushort)'o') << 8),

		// Marked content operators: Page: Page 558-559
		MP = (ushort)'M' + (((ushort)'P') << 8),
		DP = (ushort)'D' + (((ushort)'P') << 8),
		BMC = (ushort)'B' + (((ushort)'M') << 8) | (((ushort)'C') << 16),
		BDC = (ushort)'B' + (((ushort)'D') << 8) | (((ushort)'C') << 16),
		EMC = (ushort)'E' + (((ushort)'M') << 8) | (((ushort)'C') << 16),

		// Compatibility operators: Page: 77
		BX = (ushort)'B' + (((ushort)'X') << 8),
		EX = (ushort)'E' + (((ushort)'X') << 8),
	}
}
