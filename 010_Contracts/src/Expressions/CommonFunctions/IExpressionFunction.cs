using System.Collections.Generic;

namespace Contracts.Expressions.CommonFunctions
{
	/// <summary>
	/// Base interface for any expression functions.
	/// These functions have access to the functions let arguments;
	/// eg., if the function is expressed as a$b, then the arguments are 'a' and 'b' and the result is
	/// said to contain the evaluation of a$b.
	/// Thus you can use your own functions in expressions, and define your own textual shorthand for
	/// invoking your functions as well.
	/// Currently used for writing rules.
	/// </summary>
	public interface IExpressionFunction
	{
		/// <summary>
		/// Note that the implementation of Run must return an object deserialize able by IULSerializable.Deserialize
		/// </summary>
		/// <param name="values"></param>
		/// <param name="variable_map"></param>
		/// <returns>
		///		The returned object from Run value must be entirely serializeable using System.Runtime.Serializaton
		///		(The serialized data cannot contain circular references)
		///		The object cannot contain any objects that must implement IULSerializable.
		/// </returns>
		object Run(List<string> values, Dictionary<string, object> variable_map);
		/// <summary>
		/// The name the function is known by inside expressions.
		/// </summary>
		string Name { get; }
	}
}
