/*
 * Defines a serializable exception whose message is looked up from a string table.
 */
using System;

[Serializable]
internal sealed class InvalidSectorException : Exception
{
   public InvalidSectorException ( ) : base (StringTable.GetString(-1060877970)) { }
   /// <summary>
   /// Rebuilds the exception from serialized data.
   /// </summary>
   protected InvalidSectorException ( System.Runtime.Serialization.SerializationInfo a , System.Runtime.Serialization.StreamingContext b ) : base ( a , b ) { }
}
