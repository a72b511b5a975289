/*
 * Writes a saved document into a target object whose type is known only at runtime, using
 * reflection throughout. A caller-supplied save delegate produces the bytes, and the assembly
 * family of the target's type picks the route. One family gets the bytes wrapped in a content
 * object with two headers, assigned to a property. Other accepted families get a parameterless
 * call, the content type, a header, the bytes through a stream property, and a closing
 * parameterless call.
 */
using System.IO;

internal static class DocumentSaver
{
	public static void WriteDocument<TSaveOptions>(object target, string fileName, TSaveOptions options, string contentType, bool bufferOutput, System.Action<System.IO.Stream, TSaveOptions> save)
	{
		Guard.ThrowIfNull(target, ResourceStrings.ResolveString(1898113335));
		Guard.ThrowIfNull(fileName, ResourceStrings.ResolveString(1898117564));
		// options is a generic parameter, so it is checked with a plain null comparison; for a
		// value type this never throws.
		if (options == null)
		{
			throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898113314));
		}
		// Built once so both routes attach the same file-name-based header; invariant culture
		// keeps the formatting independent of the thread culture.
		string headerValue = string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898113365), fileName);
		System.Type type = target.GetType();
		if (TextUtilities.IsInAssemblyHierarchy(type, new string[1] { ResourceStrings.ResolveString(1898113398) }))
		{
			// The whole output is buffered because the content object's constructor is given the
			// complete byte array rather than a stream.
			byte[] array = null;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				save(memoryStream, options);
				array = memoryStream.ToArray();
			}
			// The content type is resolved from the target's own assembly, so it always matches
			// the assembly the target came from.
			object content = System.Activator.CreateInstance(type.Assembly.GetType(ResourceStrings.ResolveString(1898113465)), array);
			object contentHeaders = content.GetType().GetProperty(ResourceStrings.ResolveString(1898113488)).GetValue(content, null);
			System.Reflection.MethodInfo addMethod = contentHeaders.GetType().GetMethod(ResourceStrings.ResolveString(1898113478), new System.Type[2]
			{
				typeof(string),
				typeof(string)
			});
			addMethod.Invoke(contentHeaders, new object[2] { ResourceStrings.ResolveString(1898113528), contentType });
			addMethod.Invoke(contentHeaders, new object[2] { ResourceStrings.ResolveString(1898113515), headerValue });
			type.GetProperty(ResourceStrings.ResolveString(1898114573)).SetValue(target, content, null);
		}
		else
		{
			// Types outside every accepted assembly family are rejected before the target is
			// touched.
			if (!TextUtilities.IsInAssemblyHierarchy(type, new string[2] { ResourceStrings.ResolveString(1898114563), ResourceStrings.ResolveString(1898114645) }))
			{
				throw new System.ArgumentException(ResourceStrings.ResolveString(1898114667), ResourceStrings.ResolveString(1898114886));
			}
			type.GetMethod(ResourceStrings.ResolveString(1898433993)).Invoke(target, null);
			type.GetProperty(ResourceStrings.ResolveString(1898331647)).SetValue(target, contentType, null);
			type.GetMethod(ResourceStrings.ResolveString(1898114937)).Invoke(target, new object[2] { ResourceStrings.ResolveString(1898113515), headerValue });
			// Buffering makes a failure inside save happen before any byte reaches the target
			// stream; unbuffered output avoids holding the whole document in memory.
			if (bufferOutput)
			{
				using MemoryStream memoryStream2 = new MemoryStream();
				save(memoryStream2, options);
				memoryStream2.WriteTo((System.IO.Stream)type.GetProperty(ResourceStrings.ResolveString(1898114921)).GetValue(target, null));
			}
			else
			{
				save((System.IO.Stream)type.GetProperty(ResourceStrings.ResolveString(1898114921)).GetValue(target, null), options);
			}
			type.GetMethod(ResourceStrings.ResolveString(1898114964)).Invoke(target, null);
		}
	}
}
