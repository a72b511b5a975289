namespace GemBox.Xml
{
	/// <summary>
	/// Determines type of serializer used to serialize the class members.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1019:Define accessors for attribute arguments")]
	internal sealed class XTypeAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XTypeAttribute"/> class.
		/// </summary>
		/// <param name="serializer">Serializer that will be used to serialize the instance.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializer"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="serializer"/> is not object serializer type.</exception>
		public XTypeAttribute(System.Type serializer)
		{
			// Checked first because the reflection calls below would otherwise fail on a null type
			// with a less specific exception.
			Guard.ThrowIfNull(serializer, nameof(serializer));

			// Only a public instance constructor taking no arguments passes; one whose parameters
			// are all optional still fails. This check runs before the base-type check, so a type
			// failing both reports this message.
			if (serializer.GetConstructor(System.Array.Empty<System.Type>()) is null)
			{
				throw new System.ArgumentException(string.Format(null, "'{0}' serializer must have a public parameterless constructor.", serializer),
					nameof(serializer));
			}

			// Only the direct base type is inspected, so a serializer deriving from a subclass of
			// ObjectAccessor<T> is rejected. A null BaseType, as for interfaces or System.Object,
			// makes the condition true and throws.
			if (serializer.BaseType?.IsGenericType != true ||
				serializer.BaseType.GetGenericTypeDefinition() != typeof(ObjectAccessor<>))
			{
				throw new System.ArgumentException(string.Format(null, "'{0}' serializer must derive from '{1}'.", serializer, typeof(ObjectAccessor<>)),
					nameof(serializer));
			}

			this.Serializer = serializer;
		}

		/// <summary>
		/// Gets the type of the serializer.
		/// </summary>
		public System.Type Serializer { get; }
	}
}
