using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
/// <summary>
/// Contains internal misc. extension methods for built-in types.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class Int16Parser {
	/// <summary>
	/// Converts the string representation of a number to its 16-bit signed integer equivalent.
	/// </summary>
	/// <remarks>
	/// A return value indicates whether the conversion succeeded.
	/// </remarks>
	/// <param name="value">A string representing a number.</param>
	/// <param name="result">
	/// When this method returns, contains the 16-bit signed integer equivalent of the number contained in <paramref name="value"/> if the conversion succeeded, 
	/// or zero if the conversion failed. This parameter is passed uninitialized;
	/// any value originally supplied in result will be overwritten.
	/// </param>
	public static bool PerformOperationAndGetResult(string value, IFormatProvider provider, out short result){
		// NumberStyles.Integer allows leading and trailing white space and a leading sign, but no
		// thousands separators.
		return short.TryParse(value, System.Globalization.NumberStyles.Integer, provider, out result);
	}

	/// <summary>
	/// Converts the string representation of a number to its 16-bit signed integer equivalent.
	/// </summary>
	/// <remarks>
	/// A return value indicates whether the conversion succeeded.
	/// </remarks>
	/// <param name="value">A string representing a number.</param>
	/// <param name="result">
	/// When this method returns, contains the 16-bit signed integer equivalent of the number contained in <paramref name="value"/> if the conversion succeeded, 
	/// or zero if the conversion failed. This parameter is passed uninitialized;
	/// any value originally supplied in result will be overwritten.
	/// </param>
	public static bool PerformOperationAndGetResult(System.ReadOnlySpan<byte> value, IFormatProvider provider, out short result) =>
		short.TryParse(string.Concat(System.Text.Encoding.UTF8.GetString(value.ToArray())), System.Globalization.NumberStyles.Integer, provider, out result);

	/// <summary>
	/// Converts the string representation of a number to its 16-bit signed integer equivalent.
	/// </summary>
	/// <remarks>
	/// A return value indicates whether the conversion succeeded.
	/// </remarks>
	/// <param name="value">A string representing a number.</param>
	/// <param name="result">
	/// When this method returns, contains the 16-bit signed integer equivalent of the number contained in <paramref name="value"/> if the conversion succeeded, 
	/// or zero if the conversion failed. This parameter is passed uninitialized;
	/// any value originally supplied in result will be overwritten.
	/// </param>
	public static bool PerformOperationAndGetResult(System.ReadOnlySpan<char> value, out short result) =>
		short.TryParse(value, out result);

	/// <summary>
	/// Converts the string representation of a number to its 16-bit signed integer equivalent.
	/// </summary>
	/// <remarks>
	/// A return value indicates whether the conversion succeeded.
	/// </remarks>
	/// <param name="value">A string representing a number.</param>
	/// <param name="result">
	/// When this method returns, contains the 16-bit signed integer equivalent of the number contained in <paramref name="value"/> if the conversion succeeded, 
	/// or zero if the conversion failed. This parameter is passed uninitialized;
	/// any value originally supplied in result will be overwritten.
	/// </param>
	public static bool PerformOperationAndGetResult(System.ReadOnlySpan<char> value, IFormatProvider provider, out short result) =>
		short.TryParse(value.ToString(), System.Globalization.NumberStyles.Integer, provider, out result);

	/// <summary>
	/// Converts the string representation of a number to its 16-bit signed integer equivalent.
	/// </summary>
	/// <remarks>
	/// A return value indicates whether the conversion succeeded.
	/// </remarks>
	/// <param name="value">A string representing a number.</param>
	/// <param name="result">
	/// When this method returns, contains the 16-bit signed integer equivalent of the number contained in <paramref name="value"/> if the conversion succeeded, 
	/// or zero if the conversion failed. This parameter is passed uninitialized;
	/// any value originally supplied in result will be overwritten.
	/// </param>
	public static bool PerformOperationAndGetResult(System.ReadOnlySpan<byte> value, System.Globalization.NumberStyles styles, IFormatProvider provider, out short result) =>
		short.TryParse(string.Concat(System.Text.Encoding.UTF8.GetString(value.ToArray())), styles, provider, out result);

	/// <summary>
	/// Converts the string representation of a number to its 16-bit signed integer equivalent.
	/// </summary>
	/// <remarks>
	/// A return value indicates whether the conversion succeeded.
	/// </remarks>
	/// <param name="value">A string representing a number.</param>
	/// <param name="result">
	/// When this method returns, contains the 16-bit signed integer equivalent of the number contained in <paramref name="value"/> if the conversion succeeded, 
	/// or zero if the conversion failed. This parameter is passed uninitialized;
	/// any value originally supplied in result will be overwritten.
	/// </param>
	public static bool PerformOperationAndGetResult(System.ReadOnlySpan<byte> value, out short result){
		// A null provider means the current culture is used.
		return short.TryParse(string.Concat(System.Text.Encoding.UTF8.GetString(value.ToArray())), System.Globalization.NumberStyles.Integer, null , out result);
	}

	/// <summary>
	/// Converts the string representation of a number to its 16-bit signed integer equivalent.
	/// </summary>
	/// <remarks>
	/// A return value indicates whether the conversion succeeded.
	/// </remarks>
	/// <param name="value">A string representing a number.</param>
	/// <param name="result">
	/// When this method returns, contains the 16-bit signed integer equivalent of the number contained in <paramref name="value"/> if the conversion succeeded, 
	/// or zero if the conversion failed. This parameter is passed uninitialized;
	/// any value originally supplied in result will be overwritten.
	/// </param>
	public static bool PerformOperationAndGetResult(System.ReadOnlySpan<char> value, System.Globalization.NumberStyles styles, IFormatProvider provider, out short result) =>
		short.TryParse(value, styles, provider, out result);
}
