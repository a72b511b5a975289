/*
 * Holds a non-negative integer as decimal digits, least significant first, and is built only from
 * a little-endian byte array. The constructor adds a power of two from the precomputed table for
 * each set bit. The table has 128 entries, from 2^0 to 2^127, so inputs are limited to 16 bytes.
 * Once built, a value only reports its remainder modulo 3 and its decimal text.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Numerics
{
	// Provides the minimal set of arithmetic operations required for binary-to-decimal conversion algorithm. Implemented as internal struct for performance.
	internal struct BigInteger
	{
		/// <summary>
		/// Holds one value from 0 to 9 per element, with index 0 as the ones digit. An empty list
		/// means zero.
		/// </summary>
		private readonly IList<byte> digits;
		/// <summary>
		/// Entry i equals 2^i, written in decimal and parsed by the string constructor.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly BigInteger[] powerOfTwos = new BigInteger[]
		{
			new BigInteger("1"),
			new BigInteger("2"),
			new BigInteger("4"),
			new BigInteger("8"),
			new BigInteger("16"),
			new BigInteger("32"),
			new BigInteger("64"),
			new BigInteger("128"),
			new BigInteger("256"),
			new BigInteger("512"),
			new BigInteger("1024"),
			new BigInteger("2048"),
			new BigInteger("4096"),
			new BigInteger("8192"),
			new BigInteger("16384"),
			new BigInteger("32768"),
			new BigInteger("65536"),
			new BigInteger("131072"),
			new BigInteger("262144"),
			new BigInteger("524288"),
			new BigInteger("1048576"),
			new BigInteger("2097152"),
			new BigInteger("4194304"),
			new BigInteger("8388608"),
			new BigInteger("16777216"),
			new BigInteger("33554432"),
			new BigInteger("67108864"),
			new BigInteger("134217728"),
			new BigInteger("268435456"),
			new BigInteger("536870912"),
			new BigInteger("1073741824"),
			new BigInteger("2147483648"),
			new BigInteger("4294967296"),
			new BigInteger("8589934592"),
			new BigInteger("17179869184"),
			new BigInteger("34359738368"),
			new BigInteger("68719476736"),
			new BigInteger("137438953472"),
			new BigInteger("274877906944"),
			new BigInteger("549755813888"),
			new BigInteger("1099511627776"),
			new BigInteger("2199023255552"),
			new BigInteger("4398046511104"),
			new BigInteger("8796093022208"),
			new BigInteger("17592186044416"),
			new BigInteger("35184372088832"),
			new BigInteger("70368744177664"),
			new BigInteger("140737488355328"),
			new BigInteger("281474976710656"),
			new BigInteger("562949953421312"),
			new BigInteger("1125899906842624"),
			new BigInteger("2251799813685248"),
			new BigInteger("4503599627370496"),
			new BigInteger("9007199254740992"),
			new BigInteger("18014398509481984"),
			new BigInteger("36028797018963968"),
			new BigInteger("72057594037927936"),
			new BigInteger("144115188075855872"),
			new BigInteger("288230376151711744"),
			new BigInteger("576460752303423488"),
			new BigInteger("1152921504606846976"),
			new BigInteger("2305843009213693952"),
			new BigInteger("4611686018427387904"),
			new BigInteger("9223372036854775808"),
			new BigInteger("18446744073709551616"),
			new BigInteger("36893488147419103232"),
			new BigInteger("73786976294838206464"),
			new BigInteger("147573952589676412928"),
			new BigInteger("295147905179352825856"),
			new BigInteger("590295810358705651712"),
			new BigInteger("1180591620717411303424"),
			new BigInteger("2361183241434822606848"),
			new BigInteger("4722366482869645213696"),
			new BigInteger("9444732965739290427392"),
			new BigInteger("18889465931478580854784"),
			new BigInteger("37778931862957161709568"),
			new BigInteger("75557863725914323419136"),
			new BigInteger("151115727451828646838272"),
			new BigInteger("302231454903657293676544"),
			new BigInteger("604462909807314587353088"),
			new BigInteger("1208925819614629174706176"),
			new BigInteger("2417851639229258349412352"),
			new BigInteger("4835703278458516698824704"),
			new BigInteger("9671406556917033397649408"),
			new BigInteger("19342813113834066795298816"),
			new BigInteger("38685626227668133590597632"),
			new BigInteger("77371252455336267181195264"),
			new BigInteger("154742504910672534362390528"),
			new BigInteger("309485009821345068724781056"),
			new BigInteger("618970019642690137449562112"),
			new BigInteger("1237940039285380274899124224"),
			new BigInteger("2475880078570760549798248448"),
			new BigInteger("4951760157141521099596496896"),
			new BigInteger("9903520314283042199192993792"),
			new BigInteger("19807040628566084398385987584"),
			new BigInteger("39614081257132168796771975168"),
			new BigInteger("79228162514264337593543950336"),
			new BigInteger("158456325028528675187087900672"),
			new BigInteger("316912650057057350374175801344"),
			new BigInteger("633825300114114700748351602688"),
			new BigInteger("1267650600228229401496703205376"),
			new BigInteger("2535301200456458802993406410752"),
			new BigInteger("5070602400912917605986812821504"),
			new BigInteger("10141204801825835211973625643008"),
			new BigInteger("20282409603651670423947251286016"),
			new BigInteger("40564819207303340847894502572032"),
			new BigInteger("81129638414606681695789005144064"),
			new BigInteger("162259276829213363391578010288128"),
			new BigInteger("324518553658426726783156020576256"),
			new BigInteger("649037107316853453566312041152512"),
			new BigInteger("1298074214633706907132624082305024"),
			new BigInteger("2596148429267413814265248164610048"),
			new BigInteger("5192296858534827628530496329220096"),
			new BigInteger("10384593717069655257060992658440192"),
			new BigInteger("20769187434139310514121985316880384"),
			new BigInteger("41538374868278621028243970633760768"),
			new BigInteger("83076749736557242056487941267521536"),
			new BigInteger("166153499473114484112975882535043072"),
			new BigInteger("332306998946228968225951765070086144"),
			new BigInteger("664613997892457936451903530140172288"),
			new BigInteger("1329227995784915872903807060280344576"),
			new BigInteger("2658455991569831745807614120560689152"),
			new BigInteger("5316911983139663491615228241121378304"),
			new BigInteger("10633823966279326983230456482242756608"),
			new BigInteger("21267647932558653966460912964485513216"),
			new BigInteger("42535295865117307932921825928971026432"),
			new BigInteger("85070591730234615865843651857942052864"),
			new BigInteger("170141183460469231731687303715884105728")
		};

		/// <summary>
		/// Bits are read least significant first within each byte. {0x05} sets bits 0 and 2 and
		/// gives 1 + 4 = 5, and {0x00, 0x01} sets bit 8 and gives 256.
		/// </summary>
		public BigInteger(byte[] value)
		{
			// The running sum starts as an empty, growable List because Increment appends digits.
			// Empty counts as zero.
			var sum = new BigInteger(new List<byte>());

			// NOTE: Expects little-endianness.
			for (var i = 0; i < value.Length; i++)
				for (var b = 0; b < 8; b++)
					// Check if Nth bit is on.
					if ((value[i] >> b & 1) != 0)
						sum.Increment(powerOfTwos[i * 8 + b]);

			// The finished digits are stored as an array, so Increment cannot be used on the
			// result.
			this.digits = ((List<byte>) sum.digits).ToArray();
		}

		private BigInteger(IList<byte> digits)
		{
			this.digits = digits;
		}

		/// <summary>
		/// The text is reversed into storage order, so "256" becomes digits 6, 5, 2.
		/// </summary>
		private BigInteger(string digits)
		{
			this.digits = new byte[digits.Length];

			for (var i = 0; i < digits.Length; i++)
				this.digits[this.digits.Count - 1 - i] = (byte) (digits[i] - '0');
		}

		/// <summary>
		/// Adds other in place. It needs digits to be a growable List, because it appends padding
		/// and removes zeros.
		/// </summary>
		private void Increment(BigInteger other)
		{
			// NOTE: Allocate enough size to store carry.
			for (var i = other.digits.Count - this.digits.Count + 1; i > 0; i--)
				this.digits.Add(0);

			// The carry never exceeds 1, since 9 + 9 + 1 = 19.
			byte carry = 0;

			// Compute realistic result by going from least to most significant bytes.
			var interations = other.digits.Count;

			// Adding 8 to 5: one padding zero gives 5, 0. Then 5 + 8 = 13 stores 3 with a carry of
			// 1, and the carry loop turns the 0 into 1, giving 3, 1, which is 13.
			for (var i = 0; i < interations; i++)
			{
				var result = this.digits[i] + other.digits[i] + carry;

				this.digits[i] = (byte) (result % 10);
				carry = (byte) (result / 10);
			}

			// NOTE: Propagate carry and remaining sum of digits.
			for (var i = other.digits.Count; i < this.digits.Count; i++)
			{
				// Once no carry remains, the higher digits are already correct.
				if (carry <= 0)
					break;

				var result = this.digits[i] + carry;

				this.digits[i] = (byte) (result % 10);
				carry = (byte) (result / 10);
			}

			// Cut off zero digits which are non-significant.
			while (this.digits.Count > 0 && this.digits[this.digits.Count - 1] == 0)
				this.digits.RemoveAt(this.digits.Count - 1);
		}

		/// <summary>
		/// 10 leaves remainder 1 when divided by 3, so the digit sum has the same remainder as the
		/// number. For 256, 2 + 5 + 6 = 13 gives 1, and 256 = 85 × 3 + 1.
		/// </summary>
		public int RemainderOfDivisionBy3()
		{
			// Sum all decimal digits.
			var sum = 0;

			var interations = this.digits.Count;

			for (var i = 0; i < interations; i++)
				sum += this.digits[i];

			return sum % 3;
		}

		public override string ToString()
		{
			// An empty digit list stands for zero.
			if (this.digits.Count == 0)
				return "0";

			var sb = new char[this.digits.Count];

			// Digits are stored least significant first, so they are written out from the end.
			for (var i = 0; i < sb.Length; i++)
				sb[i] = (char) (this.digits[this.digits.Count - 1 - i] + '0');

			return new string(sb);
		}
	}
}
