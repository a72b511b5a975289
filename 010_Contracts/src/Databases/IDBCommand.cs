using System;
using System.Reflection;
using Contracts.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Contracts.Databases
{
	/// <summary>
	/// All database commands must implement the IDBCommand interface.
	/// An implementation of this interface contains a handle to a DBConnection, some SQL as a command, and one or more parameters that must be applied
	/// to the SQL.
	/// A command typically returns zero or more rows of data - these are modeled by the IDBReader interface.
	/// </summary>
	/// 
	[Obfuscation(Exclude=true, ApplyToMembers= true)]
	public interface IDBCommand : IDisposable
	{
		/// <summary>
		/// Add parameters by specifying their names, and their values.
		///	Invariant: The parameter names supplied here must exist in the SQL string as part of @parameterName
		/// Parameter names must contain alphanumeric characters and the underscore character.  No spaces or dashes.
		/// For example, the C# code snippet
		///		AddParameter("@id", 789);
		///		AddParameter("username", "user");
		///		AddParameter("password", "secr33t");
		/// Assumes the following SQL string exists that was used to construct the command object
		///	"INSERT INTO TABLE (ID, UserName, Password) (@id, @UserName, @password)"
		/// </summary>
		/// <param name="param_name"></param>
		/// <param name="value"></param>
		void AddParameter(string param_name, object value);

		/// <summary>
		/// This is a second type of AddParameter that does not require a named parameter.
		/// </summary>
		/// <param name="value"></param>
		void AddParameter(object value);

		/// <summary>
		/// Generic form of AddParameter; the parameter name follows the same rules as the named
		/// overload above.
		/// </summary>
		void AddNamedParameter<T>(string name, T value);

		/// <summary>
		/// Takes a set, so duplicate ids are collapsed before they reach the command.
		/// </summary>
		void AddEntityIDCollectionParameter(string name, HashSet<EntityID> ids);

		/// <summary>
		/// A command can return zero rows
		/// However, in the case it returns one or more rows, then it could return the value 
		/// of the first column of the first row.
		/// This function is useful to execute a command where you only need to know the value
		/// of the first column of the first row, or if you want to determine whether the command
		/// returned any rows at all (ie., if the first column of the first row is non-null, then the
		/// command returned a row.
		/// </summary>
		/// <returns></returns>
		object ExecuteScalar();

		/// <summary>
		/// For statements that return no rows, such as INSERT, UPDATE or DELETE, where no value is
		/// read back.
		/// </summary>
		void ExecuteNonQuery();

		/// <summary>
		/// All commands have a database reader.
		/// For example, the command "SELECT ID, Name, EmailAddress, FROM TABLE"
		/// can be passed to the database, and data can be retrieved back as a database reader
		/// data reader has functions to read the names, types and values of the results returns
		/// by the database.
		/// However for commands that do not return data at all (such as INSERT), the ExecuteReader
		/// function should **not** be used - instead the various ExecuteXX functions are intended to be
		/// used in these cases.
		/// Rule of thumb: if you use a "SELECT" in your query string, expect data back and use ExecuteReader
		/// 				if there is no SELECT, use the appropriate ExecuteXXX function
		/// </summary>
		/// <returns></returns>
		IDBReader ExecuteReader();

		/// <summary>
		/// Runs the selector once per row, so an empty result gives an empty sequence rather than
		/// null.
		/// </summary>
		IEnumerable<T> SelectAll<T>(Func<IDBReader,T> selector);
		/// <summary>
		/// Passes data by ref so the filler can populate it; the bool reports whether anything was
		/// filled.
		/// </summary>
		bool Fill<T>(ref T data, Action<IDBReader, T> filler); 

		// used to add on additional parameters which are helpful for debugging
		void AddParameters(IEnumerable<DBParameter> parameters);
		/// <summary>
		/// Adds the parameters that represent one EntityID on this command.
		/// </summary>
		void AddEntityParameter(EntityID parameter);
		/// <summary>
		/// Sets the command timeout; the unit is left to the implementing command.
		/// </summary>
		void SetTimeout(int timeout);
	}
}
