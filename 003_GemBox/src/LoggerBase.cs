/*
 * Turns several message pieces, or a format string and its arguments, into one log entry for sinks
 * that a subclass supplies. Each overload that builds text checks IsEnabled for the reason id
 * first, so nothing is joined or formatted when that id is off. Piece overloads append their
 * values in order to a StringBuilder and pass the builder itself to the abstract Write, with or
 * without an exception. WriteFormat overloads gather their arguments, flatten some arrays into
 * separate values, format with the invariant culture and send a trailing Exception to the
 * exception sink.
 */
using System;
using System.Collections;
using System.Text;

internal abstract class LoggerBase
{

	// Methods

	public virtual void Write(
		int idReason,
		
		object reason,
		object? details)
	{

		// StringBuilder.Append(object) adds nothing for null, so a missing optional piece leaves
		// no gap. The starting capacity grows by 16 for each extra piece, from 32 here to 128 for
		// eight pieces.
		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(32).Append(reason).Append(details));
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(48).Append(reason).Append(details).Append(alternativeAction));
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		object? @object)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(64).Append(reason).Append(details).Append(alternativeAction).Append(@object));
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		object? @object,
		object? purpose)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(80).Append(reason).Append(details).Append(alternativeAction).Append(@object).Append(purpose));
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		object? @object,
		object? purpose,
		object? state)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(96).Append(reason).Append(details).Append(alternativeAction).Append(@object).Append(purpose).Append(state));
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		object? @object,
		object? purpose,
		object? state,
		object? instance)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(112).Append(reason).Append(details).Append(alternativeAction).Append(@object).Append(purpose).Append(state).Append(instance));
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		object? @object,
		object? purpose,
		object? state,
		object? instance,
		object? extra)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(128).Append(reason).Append(details).Append(alternativeAction).Append(@object).Append(purpose).Append(state).Append(instance).Append(extra));
	}
	
	/// <summary>
	/// With no text, this passes null as the value and lands on the abstract exception sink,
	/// because Exception is a closer match than the object-typed details parameter. IsEnabled is
	/// not called on this path.
	/// </summary>
	public virtual void Write(
		int idReason,
		System.Exception exception)
	=> Write(idReason, null, exception);
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		System.Exception exception)
	{

		// The exception overloads build the same text as their counterparts above. They pass the
		// exception beside the text instead of appending it, so the sink decides how it is shown.
		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(32).Append(reason).Append(details), exception);
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		System.Exception exception)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(48).Append(reason).Append(details).Append(alternativeAction), exception);
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		object? @object,
		System.Exception exception)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(64).Append(reason).Append(details).Append(alternativeAction).Append(@object), exception);
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		object? @object,
		object? purpose,
		System.Exception exception)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(80).Append(reason).Append(details).Append(alternativeAction).Append(@object).Append(purpose), exception);
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		object? @object,
		object? purpose,
		object? state,
		System.Exception exception)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(96).Append(reason).Append(details).Append(alternativeAction).Append(@object).Append(purpose).Append(state), exception);
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		object? @object,
		object? purpose,
		object? state,
		object? instance,
		System.Exception exception)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(112).Append(reason).Append(details).Append(alternativeAction).Append(@object).Append(purpose).Append(state).Append(instance), exception);
	}
	
	public virtual void Write(
		int idReason,
		
		object reason,
		object? details,
		object? alternativeAction,
		object? @object,
		object? purpose,
		object? state,
		object? instance,
		object? extra,
		System.Exception exception)
	{

		if (IsEnabled(idReason))
			Write(idReason, new StringBuilder(128).Append(reason).Append(details).Append(alternativeAction).Append(@object).Append(purpose).Append(state).Append(instance).Append(extra), exception);
	}
	
	/// <summary>
	/// The arguments are put into a new array on every call, but they are flattened and formatted
	/// only when the id is enabled.
	/// </summary>
	public virtual void WriteFormat(
		int idReason,
		string format,
		object arg0)
	=> WriteFormatted(idReason, format, [arg0]);
	
	public virtual void WriteFormat(
		int idReason,
		string format,
		object arg0, object arg1)
	=> WriteFormatted(idReason, format, [arg0, arg1]);
	
	public virtual void WriteFormat(
		int idReason,
		string format,
		object arg0, object arg1, object arg2)
	=> WriteFormatted(idReason, format, [arg0, arg1, arg2]);
	
	public virtual void WriteFormat(
		int idReason,
		string format,
		object arg0, object arg1, object arg2, object arg3)
	=> WriteFormatted(idReason, format, [arg0, arg1, arg2, arg3]);
	
	/// <summary>
	/// Flattening runs before the exception test, so an Exception inside an object[] argument
	/// counts when it ends up last. The exception also stays among the format values, so a
	/// placeholder can print it.
	/// </summary>
	private void WriteFormatted(
		int idReason,
		
		string format,
		object[] args)
	{

		if (IsEnabled(idReason))
		{
			// For example, WriteFormat(id, "{0}-{1}", new int[] { 1, 2 }) flattens to the values 1
			// and 2 and gives "1-2". The cast holds because ArrayList.ToArray() returns an
			// object[].
			object[] rev = (object[])ExpandObjectArray(args);
			
			// The last flattened value counts as an exception only when its type is exactly
			// Exception, so a derived exception type is formatted as plain text. A null last value
			// is formatted as plain text too.
			if (rev[rev.Length - 1]?.GetType() == typeof(Exception))
				Write(idReason, string.Format(System.Globalization.CultureInfo.InvariantCulture, format, rev), (Exception)rev[rev.Length - 1]);
			else
				Write(idReason, string.Format(System.Globalization.CultureInfo.InvariantCulture, format, rev));
		}
	}
	
	private System.Array ExpandObjectArray(object[] objects)
	{
		// Values keep their argument order, with each array's elements standing where the array
		// stood. Placeholder numbers therefore count the flattened values, not the arguments.
		ArrayList a = [];
		
		for (int i = 0; i < objects.Length; i++)
			a.AddRange(ExpandObject(objects[i]));
			
		return a.ToArray();
	}
	
	/// <summary>
	/// Only these exact array types are expanded, one level deep, with elements boxed; any other
	/// array or value is added whole. A null argument is added as it is.
	/// </summary>
	private ArrayList ExpandObject(object obj)
	{
		ArrayList items = [];
		
		// Keeping null as its own entry holds the positions of later values steady, and
		// string.Format prints it as empty text.
		if (obj == null)
			items.Add(obj);
		else if (obj.GetType() == typeof(byte[]))
		{
			byte[] arr = (byte[])obj;

			foreach (var v in arr)
				items.Add(v);
		}
		else if (obj.GetType() == typeof(char[]))
		{
			char[] arr = (char[])obj;

			foreach (var v in arr)
				items.Add(v);
		}
		else if (obj.GetType() == typeof(short[]))
		{
			short[] arr = (short[])obj;
			
			foreach (var v in arr)
				items.Add(v);
		}
		else if (obj.GetType() == typeof(int[]))
		{
			int[] arr = (int[])obj;
			
			foreach (var v in arr)
				items.Add(v);
		}
		else if (obj.GetType() == typeof(long[]))
		{
			long[] arr = (long[])obj;

			foreach (var v in arr)
				items.Add(v);
		}
		else if (obj.GetType() == typeof(float[]))
		{
			float[] arr = (float[])obj;

			foreach (var v in arr)
				items.Add(v);
		}
		else if (obj.GetType() == typeof(double[]))
		{
			double[] arr = (double[])obj;

			foreach (var v in arr)
				items.Add(v);
		}
		else if (obj.GetType() == typeof(object[]))
		{
			// Arrays inside the object[] are not opened further: { 1, new int[] { 2 } } yields 1
			// and the int[] itself.
			object[] arr = (object[])obj;
			
			foreach (var v in arr)
				items.Add(v);
		}
		else
			items.Add(obj);
			
		return items;
	}

	// Abstract methods

	public abstract void WriteText(
		string value);
	
	/// <summary>
	/// Receives either the StringBuilder built above or a formatted string, so an implementation
	/// gets an object and does its own conversion to text.
	/// </summary>
	public abstract void Write(
		int idReason,
		
		object? value);
	
	/// <summary>
	/// The value is null when only an exception was given.
	/// </summary>
	public abstract void Write(
		int idReason,
		
		object? value,
		System.Exception exception);
	
	/// <summary>
	/// Callers check this before building any text, so the work for a disabled id stops here.
	/// </summary>
	public abstract bool IsEnabled(
		int idReason);
}
