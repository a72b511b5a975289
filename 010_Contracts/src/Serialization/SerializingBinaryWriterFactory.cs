/*
 * Maps version numbers to writer classes by scanning this assembly once for
 * SerializingBinaryWriter and its subclasses and reading their SerializationVersionAttribute.
 * CreateWriter looks up the class for a number and builds it with its Stream-only constructor, so
 * the chosen class writes its version header immediately. The map is filled lazily on first use
 * and guarded by a lock on the dictionary itself.
 */
using Contracts.Data;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Contracts.Serialization
{
	[System.Reflection.Obfuscation(Exclude=true)]
	public static class SerializingBinaryWriterFactory
	{
		private static System.Collections.Generic.
						Dictionary<int, System.Type>						_writer_versions = new System.Collections.Generic.
																														Dictionary<int, System.Type>();

		public const	int													WRITER_VERSION = 60002;		

		public static SerializingBinaryWriter			CreateWriter(int serializer_version, Stream s)
		{
			System.Type t = SerializingBinaryWriterFactory.GetWriterType(serializer_version);
			// An unknown number falls back to the base writer, whose header then says 3 rather
			// than the requested number.
			if (t == null)
				return (new SerializingBinaryWriter(s, -1));

			System.Reflection.ConstructorInfo c = t.GetConstructor(new System.Type[] { typeof(Stream) });
			// A registered class without a Stream-only constructor yields null.
			if (c == null)
				return (null);

			return (c.Invoke(new Object[] { s }) as SerializingBinaryWriter);
		}


		public static System.Type						GetWriterType(int version)
		{
			LoadWriterVersions();
			lock (_writer_versions)
			{
				if (!_writer_versions.ContainsKey(version))
					return (null);
				return (_writer_versions[version]);
			}
		}

		public static int								GetLatestWriterVersion()
		{
			LoadWriterVersions();
			// The key set is not empty after loading, since the base class carries version 3.
			lock (_writer_versions)
				return (_writer_versions.Keys.Max());
		}


		private static void								LoadWriterVersions()
		{
			lock (_writer_versions)
			{
				if (!_writer_versions.Any())
				{
					List<System.Type> writers = typeof(SerializingBinaryWriter).
							Assembly.GetTypes().Where(x => x.IsSubclassOf(typeof(SerializingBinaryWriter))).ToList();
					writers.Add(typeof(SerializingBinaryWriter));

					foreach (System.Type t in writers)
					{
						// The attribute is read without inheritance, so a subclass lacking its own
						// attribute is not registered; a repeated number keeps whichever class
						// comes last.
						SerializationVersionAttribute read_version =
								t.GetCustomAttributes(typeof(SerializationVersionAttribute), false).FirstOrDefault() as
										SerializationVersionAttribute;

						if (read_version != null)
							_writer_versions[read_version.Version] = t;
					}
				}
			}
		}
	}
}
