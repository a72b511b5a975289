using System;
using System.Collections.Generic;

namespace Contracts.Databases
{
	/// <summary>
	/// Object that contains information about a database query (but may not be the actual query string to be executed)
	/// </summary>
	public interface IDBQuery
	{
		/// <summary>
		/// The text returned here may differ from the SQL that is finally executed.
		/// </summary>
		string GetQuery();
		/// <summary>
		/// Keys are parameter names and values are the values to bind to them.
		/// </summary>
		Dictionary<string, object> GetParameters();
	}
}
