/*
 * Builds messages by loading a resource template by number and filling it with the given arguments
 * through StringFormatter.Format. Each method differs only in its template and in the shape of its
 * arguments.
 */
using System;
using System.Text;
namespace GemBox.Document
{
	using Text;

	/// <exclude/>
    sealed class ErrorMessages
        : StringFormatter
    {
        public static string FormatIndexMessage(int value)
		{
            return StringFormatter.Format(ResourceStrings.GetString(-1865140341), new object[] { value });
        }

		public static string FormatNameMessage(string value)
		{
			return StringFormatter.Format(ResourceStrings.GetString(-1865140276), new object[] { value });
        }

		public static string FormatValueMessage(string value)
		{
            return StringFormatter.Format(ResourceStrings.GetString(-1865140640), new object[] { value });
        }

		public static string FormatTypeMessage(string value)
		{
            return StringFormatter.Format(ResourceStrings.GetString(-1865140585), new object[] { value });
        }

		/// <summary>
		/// The two arguments fill the template's first and second placeholders, in this order.
		/// </summary>
		public static string FormatPairMessage(string first, string second)
		{
            return StringFormatter.Format(ResourceStrings.GetString(-1865140497), new object[] { first, second });
        }

		/// <summary>
		/// Passes the Uri object itself, whereas the two methods below convert it to text first.
		/// </summary>
		public static string FormatUriMessage(Uri uri)
		{
            return StringFormatter.Format(ResourceStrings.GetString(-1865140951), new object[] { uri });
        }

		public static string FormatPathMessage(string value)
		{
            return StringFormatter.Format(ResourceStrings.GetString(-1865140820), new object[] { value });
        }

        /// <summary>
        /// Calls ToString on the argument, so a null Uri throws NullReferenceException before any
        /// formatting.
        /// </summary>
        public static string FormatUriTextMessage(Uri p_u)
        {
            return StringFormatter.Format(ResourceStrings.GetString(-1865140856), new object[] { p_u.ToString() });
        }

        public static string FormatUriAddressMessage(Uri p_u)
        {
            return StringFormatter.Format(ResourceStrings.GetString(-1865141245), new object[] { p_u.ToString() });
        }
    }
}
