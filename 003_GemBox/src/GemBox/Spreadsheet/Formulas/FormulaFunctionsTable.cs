/*
 * Builds a single shared catalogue of spreadsheet formula functions and answers lookups by numeric
 * function code or by name. The private constructor registers every entry once, when the static
 * instance is created, through AddFunction. AddFunction stores the same FormulaFunctionInfo object
 * in two hashtables, one keyed by code and one keyed by name. After registration the constructor
 * copies the names into a list. From then on the tables are only read, through the two indexers
 * and IsFunction. Registration order matters for names only: when two entries share a name, the
 * one registered later is the one the name lookup finds.
 */
using System;
using System.Collections;

namespace GemBox.Spreadsheet.Formulas
{
	/// <summary>
	/// Callers cannot create their own table, because the only constructor is private. They reach
	/// the shared tables through Instance.
	/// </summary>
	internal class FormulaFunctionsTable
	{
		#region Fields

		/// <summary>
		/// Maps a boxed ushort function code to its FormulaFunctionInfo. The keys are boxed ushort
		/// values, so a lookup must also use a ushort; a boxed int with the same number does not
		/// compare equal to them in a Hashtable. Every code registered in the constructor is
		/// distinct, so each registration keeps its own entry here.
		/// </summary>
		private readonly Hashtable functionsByCode = new Hashtable();
		/// <summary>
		/// Maps the function name, exactly as passed to AddFunction, to its FormulaFunctionInfo.
		/// Assigning through the indexer replaces any earlier entry with the same name, so each
		/// name holds only its last registration. The string indexer upper-cases its argument
		/// before looking it up, so a name stored in lower or mixed case could never be found.
		/// </summary>
		private readonly Hashtable functionsByName = new Hashtable();
		/// <summary>
		/// Filled once, at the end of the constructor, from the code table. It therefore has one
		/// name per registered code, and a name registered under two codes appears twice.
		/// </summary>
		private readonly ArrayList functionNames = new ArrayList();
		/// <summary>
		/// Created by the static field initializer, so the whole table is built the first time the
		/// type is used. The same object is shared by every caller after that.
		/// </summary>
		private static FormulaFunctionsTable instance = new FormulaFunctionsTable();

		#endregion

		#region Constructors

		/// <summary>
		/// The calls need not be in code order; codes 197, 14, 216 and 70 appear after larger
		/// codes. Gaps such as 53 to 55 are never registered, so the code indexer returns null for
		/// them. Every entry uses FormulaTokenClass.Variable. Calls that pass a final byte record a
		/// fixed argument count, for example ROUND with 2. Calls without it use the
		/// FormulaFunctionInfo constructor that takes no count.
		/// </summary>
		private FormulaFunctionsTable()
		{
			// Code 0 is a real entry (COUNT), so a zero code resolves to COUNT rather than to
			// nothing.
			this.AddFunction(0, "COUNT", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(1, "IF", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(2, "ISNA", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(3, "ISERROR", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 1);
			this.AddFunction(4, "SUM", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(5, "AVERAGE", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(6, "MIN", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(7, "MAX", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(8, "ROW", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(9, "COLUMN", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(10, "NA", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 0);
			this.AddFunction(11, "NPV", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(12, "STDEV", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(13, "DOLLAR", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(15, "SIN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(16, "COS", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(17, "TAN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(18, "ATAN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(19, "PI", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 0);
			this.AddFunction(20, "SQRT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(21, "EXP", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(22, "LN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(23, "LOG10", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			// The name DSTDEV is registered again later with code 351. The name lookup returns
			// that later entry, while code 45 still resolves to this one.
			this.AddFunction(24, "ABS", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(25, "INT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(26, "SIGN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(27, "ROUND", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(28, "LOOKUP", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(29, "INDEX", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(30, "REPT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(31, "MID", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(32, "LEN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(33, "VALUE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(34, "TRUE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 0);
			this.AddFunction(35, "FALSE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 0);
			this.AddFunction(36, "AND", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(37, "OR", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(38, "NOT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(39, "MOD", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(40, "DCOUNT", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(41, "DSUM", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(42, "DAVERAGE", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(43, "DMIN", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(44, "DMAX", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(45, "DSTDEV", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(46, "VAR", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			// DVAR is also registered later with code 247 and Ref2. So this["DVAR"] yields the
			// code 247 entry, and this[(ushort)47] still yields this Ref1 entry.
			this.AddFunction(47, "DVAR", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(48, "TEXT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(49, "LINEST", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(50, "PVL", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(51, "TREND", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(52, "LOGEST", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(56, "PV", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(57, "FV", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(58, "NPER", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(59, "PMT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(60, "RATE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(61, "MIRR", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(62, "IRR", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(63, "RAND", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 0);
			this.AddFunction(64, "MATCH", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(65, "DATE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(66, "TIME", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(67, "DAY", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(68, "MONTH", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(69, "YEAR", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(71, "HOUR", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(72, "MINUTE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(73, "SECOND", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(74, "NOW", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 0);
			this.AddFunction(75, "AREAS", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 1);
			this.AddFunction(76, "ROWS", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 1);
			this.AddFunction(77, "COLUMNS", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 1);
			this.AddFunction(78, "OFFSET", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(82, "SEARCH", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(86, "TYPE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(97, "ATAN2", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(98, "ASIN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(99, "ACOS", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(100, "CHOOSE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(105, "ISREF", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 1);
			this.AddFunction(109, "LOG", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(111, "CHAR", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(112, "LOWER", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(113, "UPPER", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(114, "PROPER", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(115, "LEFT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(116, "RIGHT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(117, "EXACT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(118, "TRIM", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(119, "REPLACE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 4);
			this.AddFunction(120, "SUBSTITUTE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(121, "CODE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(124, "FIND", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(126, "ISERR", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(127, "ISTEXT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(128, "ISNUMBER", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(129, "ISBLANK", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(130, "T", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 1);
			this.AddFunction(131, "N", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 1);
			this.AddFunction(140, "DATEVALUE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(141, "TIMEVALUE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(142, "SLN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(143, "SYD", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 4);
			this.AddFunction(144, "DDB", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(148, "INDIRECT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(162, "CLEAN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(167, "IPMT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(168, "PPMT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(169, "COUNTA", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(183, "PRODUCT", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(184, "FACT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(191, "DPRODUCT", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(192, "ISNONTEXT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(193, "STDEVP", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(194, "VARP", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(195, "DSTDEVP", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(196, "DVARP", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(198, "ISLOGICAL", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(199, "DCOUNTA", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			// SLN is registered again with code 277. The name lookup ends up on 277; both codes
			// stay reachable through the code indexer.
			this.AddFunction(204, "USDOLLAR", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(205, "FINDB", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(206, "SEARCHB", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(207, "REPLACEB", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 4);
			this.AddFunction(208, "LEFTB", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(209, "RIGHTB", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(210, "MIDB", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(211, "LENB", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(212, "ROUNDUP", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(213, "ROUNDDOWN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(214, "ASC", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(215, "DBCS", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			// CONCATENATE's code 197 falls between 196 and 198 registered earlier. Its late
			// position changes nothing, because no other entry uses that code or name.
			this.AddFunction(197, "CONCATENATE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(219, "ADDRESS", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(221, "ISEVEN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(222, "ISODD", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(227, "MEDIAN", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(229, "SINH", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(230, "COSH", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(231, "TANH", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(232, "ASINH", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(233, "ACOSH", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(234, "ATANH", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(235, "DGET", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 3);
			this.AddFunction(244, "INFO", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			// TRUNC takes code 14, the gap left between 13 and 15 above. Registering it here has
			// the same effect as registering it in sequence, since neither its code nor its name
			// is reused.
			this.AddFunction(14, "TRUNC", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(216, "DB", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			// This second DVAR replaces the code 47 entry in the name table. Both entries remain
			// in the code table, so functionNames lists DVAR twice.
			this.AddFunction(247, "DVAR", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(269, "MDETERM", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(270, "MINVERSE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(271, "MMULT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(272, "FIXED", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(273, "ERROR.TYPE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 4);
			this.AddFunction(274, "FORMULATEXT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(275, "COUPDAYBS", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(276, "DAYS360", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			// This SLN entry is the one the name lookup returns from now on. The code 142 entry is
			// only reachable by code.
			this.AddFunction(277, "SLN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(278, "EDATE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(279, "DAYS", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(280, "YEARFRAC", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(281, "MONTH.DIFF", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(282, "YEAR.DIFF", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(283, "FLOOR", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(284, "CEILING", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(285, "RECEIVED", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(286, "COUPDAYSNC", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 4);
			this.AddFunction(287, "EFFECT.RATE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(288, "YIELDMAT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(289, "TBILLPRICE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 4);
			this.AddFunction(290, "IRRINTRATE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(291, "BCOUPNUM", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(292, "MAVERAGE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(293, "NOMINAL.RATE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 4);
			// Same name as code 293, so the name table keeps this entry: code 294 with argument
			// count 1, not 4.
			this.AddFunction(294, "NOMINAL.RATE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(295, "COUPNUM", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(296, "SINGLE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			// MAVERAGE was already registered with code 292. After this line the name resolves to
			// 297; the argument counts of the two entries are equal.
			this.AddFunction(297, "MAVERAGE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(298, "ACCRINTM", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(299, "DURATION", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(300, "PRICE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(301, "PRICEMAT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(302, "GETPIVOTDATA", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 4);
			this.AddFunction(318, "WEEKDAY", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(319, "WEEKNUM", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(320, "WEEKNUM.ISO", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(321, "WEEKNUM.OFF", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(322, "WEEKNUM.EX", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(323, "WORKDAY", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(324, "WORKDAY.INTL", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(325, "NETWORKDAYS", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 2);
			this.AddFunction(326, "NETWORKDAYS.INTL", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 2);
			this.AddFunction(327, "EDATE.DIFF", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 2);
			this.AddFunction(328, "DAYS.DIFF", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 2);
			this.AddFunction(329, "DAYS.ADD", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(330, "DAY.OF.WEEK", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(331, "BUSDATE", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 2);
			// BUSDATE is registered twice, with Ref1 at 331 and Ref2 here at 332. Looking up
			// "BUSDATE" returns this Ref2 entry.
			this.AddFunction(332, "BUSDATE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(70, "WIDTH", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(101, "FTEST", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(102, "TDIST", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(220, "NOTHING", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(336, "JOIN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(337, "STDEVPA", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(342, "RADIANS", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(343, "DEGREES", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(344, "SUBTOTAL", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(345, "SUMIF", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(346, "COUNTIF", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 2);
			this.AddFunction(347, "COUNTBLANK", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 1);
			this.AddFunction(350, "GEOMEAN", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 4);
			// DSTDEV, DPRODUCT and ISNONTEXT here reuse names registered earlier, under codes 45,
			// 191 and 192. Looking up any of these names returns the entry from this group, with
			// the argument counts given here.
			this.AddFunction(351, "DSTDEV", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 3);
			this.AddFunction(352, "DPRODUCT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 1);
			this.AddFunction(353, "ISNONTEXT", FormulaTokenCode.Ref2, FormulaTokenClass.Variable, 2);
			this.AddFunction(354, "NUMBERVALUE", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(359, "HYPERLINK", FormulaTokenCode.Ref2, FormulaTokenClass.Variable);
			this.AddFunction(360, "SUMPRODUCT", FormulaTokenCode.Ref1, FormulaTokenClass.Variable, 1);
			this.AddFunction(361, "SHEETS", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(362, "SHEET", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(363, "SERIESSUM", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(364, "MODE.SNGL", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(365, "CONFIDENCE.N", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(366, "STDEV.S", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);
			this.AddFunction(367, "STDEV.P", FormulaTokenCode.Ref1, FormulaTokenClass.Variable);

			// Runs after all registrations so the list sees the final code table. Hashtable
			// enumeration order is unspecified, so functionNames is in neither code order nor
			// registration order.
			IEnumerator enumerator = this.functionsByCode.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// Every value in the code table was stored by AddFunction as a
				// FormulaFunctionInfo, so the cast always succeeds here.
				FormulaFunctionInfo info = enumerator.Current as FormulaFunctionInfo;
				this.functionNames.Add(info.Name);
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returns the same object on every call. Its tables are already complete by the time any
		/// caller can read this property.
		/// </summary>
		public static FormulaFunctionsTable Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Looks the code up in the code table. It returns null when the code was never registered,
		/// for example 53. The `as` cast also turns any non-FormulaFunctionInfo value into null.
		/// </summary>
		public FormulaFunctionInfo this[ushort code]
		{
			// The ushort parameter is boxed as a ushort, matching how AddFunction stored the keys.
			// For example, passing (ushort)4 finds SUM.
			get { return this.functionsByCode[code] as FormulaFunctionInfo; }
		}

		/// <summary>
		/// Looks the name up without regard to case by upper-casing it first. "sum" becomes "SUM"
		/// and finds the code 4 entry. A null name throws from ToUpperInvariant rather than
		/// returning null. When a name was registered more than once, the last registration is
		/// returned.
		/// </summary>
		public FormulaFunctionInfo this[string name]
		{
			// ToUpperInvariant gives the same result under every culture, so a name such as
			// "index" maps to "INDEX" regardless of the current culture's casing rules.
			get { return this.functionsByName[name.ToUpperInvariant()] as FormulaFunctionInfo; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns true when the name lookup finds an entry, so it follows the same
		/// case-insensitive matching. A null name throws instead of returning false. Registered
		/// names containing dots, such as "ERROR.TYPE", match only when written with the dot.
		/// </summary>
		public bool IsFunction(string name)
		{
			return (this[name] != null);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Registers a function with a fixed argument count. The same info object goes into both
		/// tables, so a lookup by code and a lookup by name for one registration return the
		/// identical instance.
		/// </summary>
		private void AddFunction(ushort code, string name, FormulaTokenCode tokenCode, FormulaTokenClass tokenClass, byte argumentsCount)
		{
			FormulaFunctionInfo info = new FormulaFunctionInfo(code, name, tokenCode, tokenClass, argumentsCount);
			// Indexer assignment rather than Hashtable.Add, so a repeated code would overwrite the
			// earlier entry instead of throwing.
			this.functionsByCode[code] = info;
			// Stores the name exactly as given. Because the string indexer upper-cases its key,
			// names must be passed here in upper case to be found. An earlier entry with the same
			// name is silently replaced.
			this.functionsByName[name] = info;
		}
		
		/// <summary>
		/// Same as the overload above, but for entries registered without an argument count, such
		/// as SUM and IF. It builds the info through the FormulaFunctionInfo constructor that has
		/// no count parameter and stores it in both tables with the same overwrite rule.
		/// </summary>
		private void AddFunction(ushort code, string name, FormulaTokenCode tokenCode, FormulaTokenClass tokenClass)
		{
			FormulaFunctionInfo info = new FormulaFunctionInfo(code, name, tokenCode, tokenClass);
			this.functionsByCode[code] = info;
			this.functionsByName[name] = info;
		}

		#endregion
	}
}
