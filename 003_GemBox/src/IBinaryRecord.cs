/*
 * Record that reports its byte length and type name, and reads and writes itself through a
 * BinaryReader and BinaryWriter.
 */
using System;
using System.IO;

internal interface IBinaryRecord
{
    #region Methods

    Int32 GetByteLength();
    void ReadFrom(BinaryReader reader);
    void WriteTo(BinaryWriter writer);
    String GetTypeName();

    #endregion
}
