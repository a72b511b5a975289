/*
 * Maps each value of T to a content-type description stored at the index given by the value's
 * ToInt32, and maps back to T from a file extension or a content-type string; all callers share
 * one Instance.
 */
using System;
using System.Collections.Generic;
using GemBox.DrawingML;

sealed class ContentTypeTable<T> where T : IConvertible
{
	private readonly ContentTypeDescriptionAttribute[] _descriptions;

	private readonly Dictionary<string, T>_byContentType;
	
	public static readonly ContentTypeTable<T> Instance = new ContentTypeTable<T>();

	public string GetContentType(T value)
	{
		// A null entry yields null here, while the other two getters read the entry without a null
		// check.
		return _descriptions[value.ToInt32(null)]?.ContentType;
	}
	
	public bool IsCompressed(T value)
	{
		return _descriptions[value.ToInt32(null)].ShouldCompress;
	}
	
	public string GetFileNameExtension(T value)
	{
		return _descriptions[value.ToInt32(null)].FileNameExtension;
	}

	public T FindByExtension(string fileNameExtension)
	{
		for(int index = 0; index < _descriptions.Length; index++)
		{
			var description = _descriptions[index];
			
			if(fileNameExtension.Equals(description.FileNameExtension, StringComparison.InvariantCultureIgnoreCase))
			{
				// The first matching extension wins, and the boxed int index unboxes to T only
				// when T is int or an int-backed enum; when nothing matches, default(T) is
				// returned.
				return (T) (object) index;
			}
		}

		return default;
	}
	
	public T FindByKey(string contentType)
	{
		// A null or empty key returns default(T) without a dictionary lookup, and an unknown key
		// does the same.
		if(string.IsNullOrEmpty(contentType))
			return default;
		
		if(!_byContentType.TryGetValue(contentType, out var result))
			return default;

		return result;
	}
}
