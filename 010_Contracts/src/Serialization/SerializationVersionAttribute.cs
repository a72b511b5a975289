/*
 * Tags a writer class with the version number the writer factory maps to it.
 */
using System;

namespace Contracts.Serialization
{
    [System.Reflection.Obfuscation(Exclude=true)]
    public class SerializationVersionAttribute : Attribute
    {
        public SerializationVersionAttribute(int v)
        { Version = v; }

        public int Version { get; }
    }
}
