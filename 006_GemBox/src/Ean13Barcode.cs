/*
 * Encodes a 12- or 13-digit EAN-13 code into a pattern string and looks up the country name for
 * its prefix. The constructor stores the digits and replaces or adds the check digit. BuildName
 * runs Encode, which validates the digits, chooses left-half tables by the parity pattern of the
 * first digit, adds the right half from one table and wraps both halves in marker strings. It then
 * fills a prefix table, reads the name for the first three or two digits and clears the table
 * again. Failures go through Fail from the base class.
 */
using System.Collections;
using System.Collections.Generic;

#nullable disable
internal sealed class Ean13Barcode : ValidatedText, IBarcodeEncoder, IBarcodeOptions
{
  /// <summary>
  /// Indexed by digit value 0 to 9; used for left-half digits whose parity letter is 'a'.
  /// </summary>
  private readonly string[] leftOddPatterns = new string[10]
  {
    ResourceStrings.GetString(-1865229778),
    ResourceStrings.GetString(-1865229808),
    ResourceStrings.GetString(-1865229822),
    ResourceStrings.GetString(-1865229708),
    ResourceStrings.GetString(-1865229722),
    ResourceStrings.GetString(-1865229720),
    ResourceStrings.GetString(-1865229734),
    ResourceStrings.GetString(-1865229748),
    ResourceStrings.GetString(-1865229634),
    ResourceStrings.GetString(-1865229664)
  };
  /// <summary>
  /// Same indexing, used for left-half digits whose parity letter is 'b'.
  /// </summary>
  private readonly string[] leftEvenPatterns = new string[10]
  {
    ResourceStrings.GetString(-1865229678),
    ResourceStrings.GetString(-1865229692),
    ResourceStrings.GetString(-1865229578),
    ResourceStrings.GetString(-1865229576),
    ResourceStrings.GetString(-1865229590),
    ResourceStrings.GetString(-1865229604),
    ResourceStrings.GetString(-1865229618),
    ResourceStrings.GetString(-1865230032),
    ResourceStrings.GetString(-1865230046),
    ResourceStrings.GetString(-1865230060)
  };
  /// <summary>
  /// Used for every right-half digit, the check digit included.
  /// </summary>
  private readonly string[] rightPatterns = new string[10]
  {
    ResourceStrings.GetString(-1865230074),
    ResourceStrings.GetString(-1865230072),
    ResourceStrings.GetString(-1865229958),
    ResourceStrings.GetString(-1865229972),
    ResourceStrings.GetString(-1865229986),
    ResourceStrings.GetString(-1865230016),
    ResourceStrings.GetString(-1865229902),
    ResourceStrings.GetString(-1865229916),
    ResourceStrings.GetString(-1865229930),
    ResourceStrings.GetString(-1865229928)
  };
  /// <summary>
  /// Indexed by the first digit; characters 0 to 5 of the chosen string decide, one per following
  /// digit, which left table is used, so each entry needs at least six characters.
  /// </summary>
  private readonly string[] parityPatterns = new string[10]
  {
    ResourceStrings.GetString(-1865229942),
    ResourceStrings.GetString(-1865229827),
    ResourceStrings.GetString(-1865229856),
    ResourceStrings.GetString(-1865229869),
    ResourceStrings.GetString(-1865229882),
    ResourceStrings.GetString(-1865229879),
    ResourceStrings.GetString(-1865230276),
    ResourceStrings.GetString(-1865230289),
    ResourceStrings.GetString(-1865230318),
    ResourceStrings.GetString(-1865230331)
  };
  /// <summary>
  /// Holds prefix-to-name entries only while Encode runs: InitCountryTable fills it and Encode
  /// clears it afterward.
  /// </summary>
  private readonly Hashtable countryCodes = new Hashtable();
  /// <summary>
  /// Reset to this default at the start of each lookup, then set from the prefix table.
  /// </summary>
  private string countryName = ResourceStrings.GetString(-1865230328);

  public Ean13Barcode(string bookMark_EANCode)
  {
    // ComputeCheckDigit rewrites cewq straight away, so on success the stored string is the first
    // 12 digits plus the computed check digit.
    this.cewq = bookMark_EANCode;
    this.ComputeCheckDigit();
  }

  private string Encode()
  {
    // The constructor leaves 13 digits on success; other lengths or strings rejected by IsValid go
    // to Fail.
    if (this.cewq.Length < 12 || this.cewq.Length > 13)
      this.Fail(ResourceStrings.GetString(-1865230210));
    if (!ValidatedText.IsValid(this.cewq))
      this.Fail(ResourceStrings.GetString(-1865230145));
    string[] parityPatterns = this.parityPatterns;
    string str1;
    int index;
    object obj;
    char ch = this.cewq[0];
    // The first digit is not drawn by a table of its own; it only picks the parity string for the
    // six digits after it.
    string str2 = parityPatterns[int.Parse(ch.ToString())];
    str1 = ResourceStrings.GetString(-1865226060);
    for (index = 0; index < 6; ++index)
    {
      // Digits at indices 1 to 6 go through the odd or even table by their parity letter; a letter
      // other than 'a' or 'b' adds nothing for that digit.
      if (str2[index] == 'a')
      {
        string str3 = str1;
        string[] leftOddPatterns = this.leftOddPatterns;
        ch = this.cewq[index + 1];
        string str4 = ch.ToString();
        str1 = str3 + leftOddPatterns[int.Parse(str4)];
      }
      if (str2[index] == 'b')
      {
        string str5 = str1;
        string[] leftEvenPatterns = this.leftEvenPatterns;
        ch = this.cewq[index + 1];
        string str6 = ch.ToString();
        str1 = str5 + leftEvenPatterns[int.Parse(str6)];
      }
    }
    // A fixed resource string separates the two halves.
    str1 += ResourceStrings.GetString(-1865230179);
    // Indices 7 to 11 come from the right table, then the last character, the check digit, is
    // added from the same table.
    for (int index1 = 1; index1 <= 5; ++index1)
    {
      string str7 = str1;
      string[] strArray = this.rightPatterns;
      int index2 = index1;
      ch = this.cewq[index2 + 6];
      string digit = ch.ToString();
      int index4 = int.Parse(digit);
      string str8 = strArray[index4];
      str1 = str7 + str8;
    }
    string[] strArray1 = this.rightPatterns;
    ch = this.cewq[this.cewq.Length - 1];
    int index5 = int.Parse(ch.ToString());
    string str9 = strArray1[index5];
    str1 += str9;
    // The closing marker is the same resource string as the opening one.
    str1 += ResourceStrings.GetString(-1865226060);
    this.InitCountryTable();
    this.countryName = ResourceStrings.GetString(-1865230328);
    // The three-character prefix is tried before the two-character one, and Fail is called only
    // when neither is in the table.
    string str10 = this.cewq.Substring(0, 2);
    string str11 = this.cewq.Substring(0, 3);
    obj = this.countryCodes[(object) str11];
    if (obj == null)
    {
      obj = this.countryCodes[(object) str10];
      if (obj == null)
        this.Fail(ResourceStrings.GetString(-1865230207));
      else
        this.countryName = obj.ToString();
    }
    else
      this.countryName = obj.ToString();
    // The table is rebuilt on every Encode and left empty between calls.
    this.countryCodes.Clear();
    return str1;
  }

  /// <summary>
  /// Returns a new list on each call with three fixed entries, at 0, 46 and 92, each paired with 3,
  /// so callers may change it freely.
  /// </summary>
  public IList<kal> __n1caade969735a5e89eb7344e()
  {
    return (IList<kal>) new List<kal>()
    {
      new kal(0, 3),
      new kal(46, 3),
      new kal(92, 3)
    };
  }

  /// <summary>
  /// Returns a new array of 1, 7 and 13 on each call; being an array, it cannot grow or shrink.
  /// </summary>
  public IList<int> GetIndices() => (IList<int>) new int[3]
  {
    1,
    7,
    13
  };

  /// <summary>
  /// Adds one entry per number from i to j inclusive, keyed by the number formatted with a resource
  /// format string; Hashtable.Add throws ArgumentException on a duplicate key, so ranges must not
  /// overlap.
  /// </summary>
  private void AddCountryRange(int i, int j, string ent)
  {
    for (int key = i; key <= j; ++key)
      this.countryCodes.Add((object) key.ToString(ResourceStrings.GetString(-1865220398)), (object) ent);
  }

  private void InitCountryTable()
  {
    // Clearing first lets this run again without duplicate keys. Some names repeat across separate
    // ranges, such as 0 to 19 and 60 to 99, and numbers in gaps such as 140 to 199 get no entry.
    this.countryCodes.Clear();
    this.AddCountryRange(0, 19, ResourceStrings.GetString(-1865230142));
    this.AddCountryRange(20, 29, ResourceStrings.GetString(-1865228496));
    this.AddCountryRange(30, 39, ResourceStrings.GetString(-1865228511));
    this.AddCountryRange(40, 49, ResourceStrings.GetString(-1865228526));
    this.AddCountryRange(50, 59, ResourceStrings.GetString(-1865228361));
    this.AddCountryRange(60, 99, ResourceStrings.GetString(-1865230142));
    this.AddCountryRange(100, 139, ResourceStrings.GetString(-1865228398));
    this.AddCountryRange(200, 299, ResourceStrings.GetString(-1865228402));
    this.AddCountryRange(300, 379, ResourceStrings.GetString(-1865228768));
    this.AddCountryRange(380, 380, ResourceStrings.GetString(-1865228776));
    this.AddCountryRange(383, 383, ResourceStrings.GetString(-1865228791));
    this.AddCountryRange(385, 385, ResourceStrings.GetString(-1865228678));
    this.AddCountryRange(387, 387, ResourceStrings.GetString(-1865228692));
    this.AddCountryRange(389, 389, ResourceStrings.GetString(-1865228721));
    this.AddCountryRange(400, 440, ResourceStrings.GetString(-1865228610));
    this.AddCountryRange(450, 459, ResourceStrings.GetString(-1865228640));
    this.AddCountryRange(460, 469, ResourceStrings.GetString(-1865228652));
    this.AddCountryRange(470, 470, ResourceStrings.GetString(-1865228665));
    this.AddCountryRange(471, 471, ResourceStrings.GetString(-1865228554));
    this.AddCountryRange(474, 474, ResourceStrings.GetString(-1865228551));
    this.AddCountryRange(475, 475, ResourceStrings.GetString(-1865228565));
    this.AddCountryRange(476, 476, ResourceStrings.GetString(-1865228578));
    this.AddCountryRange(477, 477, ResourceStrings.GetString(-1865228595));
    this.AddCountryRange(478, 478, ResourceStrings.GetString(-1865228995));
    this.AddCountryRange(479, 479, ResourceStrings.GetString(-1865229012));
    this.AddCountryRange(480, 480, ResourceStrings.GetString(-1865229028));
    this.AddCountryRange(481, 481, ResourceStrings.GetString(-1865229046));
    this.AddCountryRange(482, 482, ResourceStrings.GetString(-1865228932));
    this.AddCountryRange(483, 483, ResourceStrings.GetString(-1865228946));
    this.AddCountryRange(484, 484, ResourceStrings.GetString(-1865228965));
    this.AddCountryRange(485, 485, ResourceStrings.GetString(-1865228979));
    this.AddCountryRange(486, 486, ResourceStrings.GetString(-1865228865));
    this.AddCountryRange(487, 487, ResourceStrings.GetString(-1865228895));
    this.AddCountryRange(488, 488, ResourceStrings.GetString(-1865228912));
    this.AddCountryRange(489, 489, ResourceStrings.GetString(-1865228913));
    // Uses the same resource id as 450 to 459, so both ranges map to one name.
    this.AddCountryRange(490, 499, ResourceStrings.GetString(-1865228640));
    this.AddCountryRange(500, 509, ResourceStrings.GetString(-1865228801));
    this.AddCountryRange(520, 521, ResourceStrings.GetString(-1865228822));
    this.AddCountryRange(528, 528, ResourceStrings.GetString(-1865228835));
    this.AddCountryRange(529, 529, ResourceStrings.GetString(-1865228849));
    this.AddCountryRange(530, 530, ResourceStrings.GetString(-1865229262));
    this.AddCountryRange(531, 531, ResourceStrings.GetString(-1865229276));
    this.AddCountryRange(535, 535, ResourceStrings.GetString(-1865229292));
    this.AddCountryRange(539, 539, ResourceStrings.GetString(-1865229288));
    this.AddCountryRange(540, 549, ResourceStrings.GetString(-1865229186));
    this.AddCountryRange(560, 560, ResourceStrings.GetString(-1865229231));
    this.AddCountryRange(569, 569, ResourceStrings.GetString(-1865229246));
    this.AddCountryRange(570, 579, ResourceStrings.GetString(-1865229132));
    this.AddCountryRange(590, 590, ResourceStrings.GetString(-1865229159));
    this.AddCountryRange(594, 594, ResourceStrings.GetString(-1865229172));
    this.AddCountryRange(599, 599, ResourceStrings.GetString(-1865229058));
    this.AddCountryRange(600, 601, ResourceStrings.GetString(-1865229088));
    this.AddCountryRange(603, 603, ResourceStrings.GetString(-1865229091));
    this.AddCountryRange(604, 604, ResourceStrings.GetString(-1865229119));
    this.AddCountryRange(608, 608, ResourceStrings.GetString(-1865231565));
    this.AddCountryRange(609, 609, ResourceStrings.GetString(-1865231579));
    this.AddCountryRange(611, 611, ResourceStrings.GetString(-1865231595));
    this.AddCountryRange(613, 613, ResourceStrings.GetString(-1865231609));
    this.AddCountryRange(615, 615, ResourceStrings.GetString(-1865231607));
    this.AddCountryRange(616, 616, ResourceStrings.GetString(-1865231493));
    this.AddCountryRange(618, 618, ResourceStrings.GetString(-1865231505));
    this.AddCountryRange(619, 619, ResourceStrings.GetString(-1865231523));
    this.AddCountryRange(620, 620, ResourceStrings.GetString(-1865231537));
    this.AddCountryRange(621, 621, ResourceStrings.GetString(-1865231440));
    this.AddCountryRange(622, 622, ResourceStrings.GetString(-1865231452));
    this.AddCountryRange(623, 623, ResourceStrings.GetString(-1865231448));
    this.AddCountryRange(624, 624, ResourceStrings.GetString(-1865231461));
    this.AddCountryRange(625, 625, ResourceStrings.GetString(-1865231473));
    this.AddCountryRange(626, 626, ResourceStrings.GetString(-1865231374));
    this.AddCountryRange(627, 627, ResourceStrings.GetString(-1865231385));
    this.AddCountryRange(628, 628, ResourceStrings.GetString(-1865231382));
    this.AddCountryRange(629, 629, ResourceStrings.GetString(-1865231417));
    this.AddCountryRange(640, 649, ResourceStrings.GetString(-1865231812));
    this.AddCountryRange(690, 699, ResourceStrings.GetString(-1865231826));
    this.AddCountryRange(700, 709, ResourceStrings.GetString(-1865231854));
    this.AddCountryRange(729, 729, ResourceStrings.GetString(-1865231867));
    this.AddCountryRange(730, 739, ResourceStrings.GetString(-1865231864));
    this.AddCountryRange(740, 740, ResourceStrings.GetString(-1865231749));
    this.AddCountryRange(741, 741, ResourceStrings.GetString(-1865231765));
    this.AddCountryRange(742, 742, ResourceStrings.GetString(-1865231783));
    this.AddCountryRange(743, 743, ResourceStrings.GetString(-1865231798));
    this.AddCountryRange(744, 744, ResourceStrings.GetString(-1865231686));
    this.AddCountryRange(745, 745, ResourceStrings.GetString(-1865231703));
    this.AddCountryRange(746, 746, ResourceStrings.GetString(-1865231716));
    this.AddCountryRange(750, 750, ResourceStrings.GetString(-1865231629));
    this.AddCountryRange(754, 755, ResourceStrings.GetString(-1865231642));
    this.AddCountryRange(759, 759, ResourceStrings.GetString(-1865231639));
    this.AddCountryRange(760, 769, ResourceStrings.GetString(-1865231655));
    this.AddCountryRange(770, 771, ResourceStrings.GetString(-1865232091));
    this.AddCountryRange(773, 773, ResourceStrings.GetString(-1865232106));
    this.AddCountryRange(775, 775, ResourceStrings.GetString(-1865232104));
    this.AddCountryRange(777, 777, ResourceStrings.GetString(-1865232115));
    this.AddCountryRange(778, 779, ResourceStrings.GetString(-1865232001));
    this.AddCountryRange(780, 780, ResourceStrings.GetString(-1865232017));
    this.AddCountryRange(784, 784, ResourceStrings.GetString(-1865232045));
    this.AddCountryRange(786, 786, ResourceStrings.GetString(-1865232060));
    this.AddCountryRange(789, 790, ResourceStrings.GetString(-1865231946));
    this.AddCountryRange(800, 839, ResourceStrings.GetString(-1865231943));
    this.AddCountryRange(840, 849, ResourceStrings.GetString(-1865232000));
    this.AddCountryRange(850, 850, ResourceStrings.GetString(-1865231880));
    this.AddCountryRange(858, 858, ResourceStrings.GetString(-1865231891));
    this.AddCountryRange(859, 859, ResourceStrings.GetString(-1865231906));
    this.AddCountryRange(860, 860, ResourceStrings.GetString(-1865231927));
    this.AddCountryRange(865, 865, ResourceStrings.GetString(-1865232324));
    this.AddCountryRange(867, 867, ResourceStrings.GetString(-1865232339));
    this.AddCountryRange(868, 869, ResourceStrings.GetString(-1865232357));
    this.AddCountryRange(870, 879, ResourceStrings.GetString(-1865232370));
    this.AddCountryRange(880, 880, ResourceStrings.GetString(-1865232260));
    this.AddCountryRange(884, 884, ResourceStrings.GetString(-1865232278));
    this.AddCountryRange(885, 885, ResourceStrings.GetString(-1865232293));
    this.AddCountryRange(888, 888, ResourceStrings.GetString(-1865232308));
    this.AddCountryRange(890, 890, ResourceStrings.GetString(-1865232196));
    this.AddCountryRange(893, 893, ResourceStrings.GetString(-1865232224));
    this.AddCountryRange(896, 896, ResourceStrings.GetString(-1865232238));
    this.AddCountryRange(899, 899, ResourceStrings.GetString(-1865232253));
    this.AddCountryRange(900, 919, ResourceStrings.GetString(-1865232141));
    this.AddCountryRange(930, 939, ResourceStrings.GetString(-1865232155));
    this.AddCountryRange(940, 949, ResourceStrings.GetString(-1865232171));
    this.AddCountryRange(950, 950, ResourceStrings.GetString(-1865232189));
    this.AddCountryRange(951, 951, ResourceStrings.GetString(-1865230570));
    this.AddCountryRange(955, 955, ResourceStrings.GetString(-1865230480));
    this.AddCountryRange(958, 958, ResourceStrings.GetString(-1865230495));
    this.AddCountryRange(960, 961, ResourceStrings.GetString(-1865230507));
    this.AddCountryRange(962, 969, ResourceStrings.GetString(-1865230403));
    this.AddCountryRange(977, 977, ResourceStrings.GetString(-1865230463));
    this.AddCountryRange(978, 979, ResourceStrings.GetString(-1865230368));
    this.AddCountryRange(980, 980, ResourceStrings.GetString(-1865230685));
    this.AddCountryRange(981, 984, ResourceStrings.GetString(-1865230691));
    // The last range ends at 999, the largest three-digit prefix.
    this.AddCountryRange(990, 999, ResourceStrings.GetString(-1865230637));
  }

  /// <summary>
  /// Sums the first 12 digits with weight 1 at even zero-based indices and weight 3 at odd ones,
  /// then appends 10 minus the sum mod 10, with 10 written as 0; any 13th digit given is discarded.
  /// </summary>
  private void ComputeCheckDigit()
  {
    try
    {
      string str = this.cewq.Substring(0, 12);
      int oddSum = 0;
      int evenSum = 0;
      for (int index = 0; index < str.Length; ++index)
      {
        if (index % 2 == 0)
          evenSum += int.Parse(str.Substring(index, 1));
        else
          oddSum += int.Parse(str.Substring(index, 1)) * 3;
      }
      // Example: 400638133393 gives 4+0+3+1+3+9 = 20 and 3 × (0+6+8+3+3+3) = 69; 89 mod 10 is 9,
      // so the check digit is 1 and the code becomes 4006381333931.
      int remainder = (oddSum + evenSum) % 10;
      int checkDigit = 10 - remainder;
      if (checkDigit == 10)
        checkDigit = 0;
      this.cewq = str + checkDigit.ToString()[0].ToString();
    }
    catch
    {
      // A string shorter than 12, a null string or a non-digit throws inside the try and ends up
      // here.
      this.Fail(ResourceStrings.GetString(-1865231053));
    }
  }

  /// <summary>
  /// Building the name runs the whole encoding, so it also validates the digits and refreshes
  /// countryName.
  /// </summary>
  protected override string BuildName() => this.Encode();
}
