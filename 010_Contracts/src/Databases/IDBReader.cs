using System;
using System.Reflection;
using Contracts.Data;
using System.Collections.Generic;

namespace Contracts.Databases
{

	/// <summary>
	/// An enumerator of rows of data retrieved from a database.
	/// A Given database command may return zero, one, or more rows of data.
	/// Moreover, each row of data may actually contain zero or more columns.
	/// Furthermore, each column has a name, an integral position in the row (unless the SQL contains select *), and a data type.
	/// The database command will have to retrieve all this information, and so information simply containing all the data is modeled here
	/// by a database reader.
	/// 
	/// It is advised to open the connection to the IDBReader database, and call Read() one or more times to read the data in the reader.
	/// Finally, close the connection and call the Close() function to clean up the reader's resources.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers= true)]
	public interface IDBReader : IDisposable
	{
		/// <summary>
		/// Read a row of data into the reader.
		/// If there are no more rows of data to retrieve, the function returns false
		/// </summary>
		/// <returns></returns>
		bool Read();

		/// <summary>
		/// Commands may return multiple arrays of data
		/// ie., One for each select statement in the query for example.
		/// Or stored procedures may return multiple outputs.
		/// This function moves the pointer of this IDBReader to the next 'batch' of results if
		/// there is such a 'batch'.
		/// </summary>
		/// <returns></returns>
		bool NextResult();

		/// <summary>
		/// Each row returned by a query has columns.
		/// A database reader needs to find out what each column name is in order to retrieve the
		/// value of it's entry from the row.
		/// For example,
		///		GetColumnName(0) -> "ID"
		///		GetColumnName(1) => "Company"
		///		GetColumnName(2) => "Description"
		///		....
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		string GetColumnName(int i);

		/// <summary>
		/// This function returns the number of columns of the current row of data in the reader.
		/// </summary>
		/// <returns></returns>
		int GetNumberOfColumns();

		/// <summary>
		/// Given the column position 'i', GetColumnType(int) should return what data-type the column has.
		/// For example, "int", "nvarchar" or "datetime"
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		string GetColumnType(int i);

		/// <summary>
		/// Given the name of a column, this function returns it's (0-based) ordinal position from the left
		/// of the columns returned by the query.
		/// </summary>
		/// <param name="name">Column name</param>
		/// <returns></returns>
		int GetColumn(string name);

		/// <summary>
		/// This **family** of functions is used to get the value as a certain type (as long as the value in the column in the database is the same complex type).
		/// For example, if the value "210" is stored in the database as an integer in a column 'i', then the function GetInt64(i) should succesfully return Int64 
		/// representation of it.
		/// 
		/// If, however, the value stored is something like address_1 <nvarchar> = "12 Example Street", then calling the function GetInt64(..) to retrieve this value is of course
		/// an incorrect way to get the data.
		///
		/// If in doubt about the underlying data type of the column, first call GetColumnType(i) to determine the data type name, and then call the corresponding
		/// GetXX(i) or GetXX(name) function, where XX is replaced by the equivalent C# type name. For example, "int" is equivalent (as a database type) to "Int32" (as a C# type).  Thus, after determining that a
		/// column's (or value's) type is represented by the database type name "int", then it is appropriate to call GetInt32(..).
		/// </summary>
		/// <param name="col"></param>
		/// <returns></returns>
		long GetInt64(string col);

		/// <summary>
		/// Index overloads take the 0-based column position, as returned by GetColumn(name).
		/// </summary>
		long GetInt64(int i);
		int GetInt32(string col);
		int GetInt32(int i);
		/// <summary>
		/// Every getter has an index form and a column-name form; both must read the same column of
		/// the current row.
		/// </summary>
		short GetInt16(int i); 
		short GetInt16(string col);

		Guid GetGuid(int i);
		Guid GetGuid(string col);

		string GetString(int i);
		string GetString(string col);

		/// <summary>
		/// Unlike GetString, meant for columns that may hold NULL.
		/// </summary>
		string GetNullableString(int i); 
		string GetNullableString(string col);

		/// <summary>
		/// Check this before a typed getter on a nullable column, since those getters return value
		/// types that cannot hold NULL.
		/// </summary>
		bool IsDBNull(int i);
		bool IsDBNull(string col);

		/// <summary>
		/// Releases the reader; Dispose is also available, so using blocks clean up the reader as
		/// well.
		/// </summary>
		void Close();

		double GetDouble(int i);
		double GetDouble(string col);
        /// <summary>
        /// Returns the raw column value without converting it to a C# type.
        /// </summary>
        object GetValue(int i);
        object GetValue(string col);
        byte GetByte(int i);
        byte GetByte(string col);
        DateTime GetDateTime(int i);
		DateTime GetDateTime(string col);
		bool GetBoolean(int i);
		bool GetBoolean(string col);

		/// <summary>
		/// Same contract as IDBCommand.SelectAll, but over a reader that is already open.
		/// </summary>
		IEnumerable<T> SelectAll<T>(Func<IDBReader,T> selector);
		bool Fill<T>(ref T data, Action<IDBReader, T> filler);

		/// <summary>
		/// This function wraps the family of SQL functions that that are prefigured with 'Id', e.g. 'Id' => int,
		/// 'GuidId' => GUID, 'SiteID' => Guid, 'SourceId' => GUID. This union gets converted into an EntityID that represents a unique EntityID in the database.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		EntityID GetEntityID(ref int index, Func<int,Guid> server_id_getter);
		/// <summary>
		/// The ref overload above can advance index past the columns it consumes; this one leaves
		/// the caller's index as it was.
		/// </summary>
		EntityID GetEntityID(int index, Func<int, Guid> server_id_getter);
		/// <summary>
		/// Reads the id columns whose names begin with the given prefix.
		/// </summary>
		EntityID GetEntityID(string prefix, Func<int, Guid> server_id_getter);
		/// <summary>
		/// Names the id column and the server id column explicitly; the getter turns an int server
		/// id into its Guid.
		/// </summary>
		EntityID GetEntityID(string id_column, string server_id_column, Func<int, Guid> server_id_getter);
    }
}
