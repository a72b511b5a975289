namespace GemBox.Document.MailMerging
{
	using System;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Provides the data that is used in mail merging.
	/// </summary>
	public interface IMailMergeDataSource
	{
		/// <summary>
		/// Gets the name of the data source.
		/// </summary>
		/// <exception cref="NotSupportedException">Data source does not have a name.</exception> 
		string Name { get; }

		/// <summary>
		/// Advances to the next record.
		/// </summary>
		/// <returns><c>true</c> if the new current record is valid; otherwise, <c>false</c>.</returns> 
		bool MoveNext();

		/// <summary>
		/// Gets the field value.
		/// </summary>
		/// <param name="valueName">The field name.</param>
		/// <param name="value">The field value.</param>
		/// <returns><c>true</c> if a name-value pair was returned; otherwise, <c>false</c>.</returns>
		[SuppressMessage("Design", "CA1021:Avoid out parameters", Justification = "The name follows the .NET conventions.")]
		bool TryGetValue(string valueName, out object value);
	}
}
