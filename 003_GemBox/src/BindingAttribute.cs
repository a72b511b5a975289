/*
 * An attribute that can be placed several times on one constructor, field or method. It records
 * either a name or a member kind, plus either a type or a pair of function names. Each constructor
 * fills only its own subset of fields, so the others stay null or at their default value. The
 * getters return the stored values. The label is the only value that can change after
 * construction.
 */
using System;

#nullable disable

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Method,
	AllowMultiple = true, Inherited = false)]
internal sealed class BindingAttribute : Attribute
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string _identifier;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly MemberKinds _symbol;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Type _operator;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string _function;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string _compatibilityFunction;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string _description;

	/// <summary>
	/// Leaves the member kind at its default value and the type and both function names null.
	/// </summary>
	public BindingAttribute(string identifier)
	{
		_identifier = identifier;
	}

	public BindingAttribute(string identifier, Type operatorType)
	{
		_identifier = identifier;
		_operator = operatorType;
	}

	/// <summary>
	/// The second function name is stored as given and is later returned by GetAlias.
	/// </summary>
	public BindingAttribute(string identifier, string function, string compatibilityFunction)
	{
		_identifier = identifier;
		_function = function;
		_compatibilityFunction = compatibilityFunction;
	}

	/// <summary>
	/// Leaves the name null, so GetName returns null for attributes built this way.
	/// </summary>
	public BindingAttribute(MemberKinds symbol, Type operatorType)
	{
		_symbol = symbol;
		_operator = operatorType;
	}

	public BindingAttribute(MemberKinds symbol, string function, string compatibilityFunction)
	{
		_symbol = symbol;
		_function = function;
		_compatibilityFunction = compatibilityFunction;
	}

	public string GetName()
	{
		return _identifier;
	}

	public MemberKinds GetMemberKind()
	{
		return _symbol;
	}

	public Type GetValueType()
	{
		return _operator;
	}

	public string GetSourceName()
	{
		return _function;
	}

	public string GetAlias()
	{
		return _compatibilityFunction;
	}

	public string GetLabel()
	{
		return _description;
	}

	/// <summary>
	/// The only setter in the class. The other fields are readonly and fixed by the chosen
	/// constructor.
	/// </summary>
	public void SetLabel(string value)
	{
		_description = value;
	}
}
