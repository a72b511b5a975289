/*
 * Maps numeric error codes to message text from StringTable: the static constructor fills the
 * dictionary once, on first use of the class, and GetMessage returns the stored text or a fallback
 * label for any other code.
 */
using System.Collections.Generic;

internal static class ErrorMessages
{
	/// <summary>
	/// Written only during type initialisation and only read afterwards; Dictionary.Add throws on a
	/// repeated key, so each code must be added once.
	/// </summary>
	private static Dictionary<int, string> messages = new Dictionary<int, string>();

	static ErrorMessages()
	{
		// Runs before any GetMessage call, so lookups see the full table; if it throws, every
		// later use of the class fails with TypeInitializationException.
		InitializeMessages();
	}

	private static void InitializeMessages()
	{
		// Codes run from 384 to 423 with 413 absent, plus 447; a new code needs its own Add line
		// here.
		messages.Add(384, StringTable.GetLabel(-535817081));
		messages.Add(385, StringTable.GetLabel(-535817034));
		messages.Add(386, StringTable.GetLabel(-535817050));
		messages.Add(387, StringTable.GetLabel(-535817016));
		messages.Add(388, StringTable.GetLabel(-535816964));
		messages.Add(389, StringTable.GetLabel(-535816990));
		messages.Add(390, StringTable.GetLabel(-535817198));
		messages.Add(391, StringTable.GetLabel(-535817215));
		messages.Add(392, StringTable.GetLabel(-535817164));
		messages.Add(393, StringTable.GetLabel(-535817128));
		messages.Add(394, StringTable.GetLabel(-535817144));
		messages.Add(395, StringTable.GetLabel(-535817095));
		messages.Add(396, StringTable.GetLabel(-535817111));
		messages.Add(397, StringTable.GetLabel(-535816295));
		messages.Add(398, StringTable.GetLabel(-535816310));
		messages.Add(399, StringTable.GetLabel(-535816262));
		messages.Add(400, StringTable.GetLabel(-535816276));
		messages.Add(401, StringTable.GetLabel(-535816225));
		messages.Add(402, StringTable.GetLabel(-535816254));
		messages.Add(403, StringTable.GetLabel(-535816204));
		messages.Add(404, StringTable.GetLabel(-535816424));
		messages.Add(405, StringTable.GetLabel(-535816435));
		messages.Add(406, StringTable.GetLabel(-535816386));
		messages.Add(407, StringTable.GetLabel(-535816412));
		messages.Add(408, StringTable.GetLabel(-535816374));
		messages.Add(409, StringTable.GetLabel(-535816324));
		messages.Add(410, StringTable.GetLabel(-535816338));
		messages.Add(411, StringTable.GetLabel(-535816555));
		messages.Add(412, StringTable.GetLabel(-535816516));
		messages.Add(414, StringTable.GetLabel(-535816544));
		messages.Add(415, StringTable.GetLabel(-535816493));
		messages.Add(416, StringTable.GetLabel(-535816507));
		messages.Add(417, StringTable.GetLabel(-535816469));
		messages.Add(418, StringTable.GetLabel(-535816675));
		messages.Add(419, StringTable.GetLabel(-535816700));
		messages.Add(420, StringTable.GetLabel(-535816650));
		messages.Add(421, StringTable.GetLabel(-535816624));
		messages.Add(422, StringTable.GetLabel(-535816638));
		messages.Add(423, StringTable.GetLabel(-535816588));
		messages.Add(447, StringTable.GetLabel(-535816602));
	}

	public static string GetMessage(int code)
	{
		// Unknown codes do not throw: e.g. 413 or 500 get the fallback label.
		if (messages.ContainsKey(code))
		{
			return messages[code];
		}
		return StringTable.GetLabel(-535733683);
	}
}
