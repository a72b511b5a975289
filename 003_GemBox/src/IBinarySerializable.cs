using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

interface IBinarySerializable
{
    /// <summary>
    /// Read and Write should handle the same fields in the same order, so that a written object can
    /// be read back.
    /// </summary>
    void Read(BinaryReader reader);
    void Write(BinaryWriter writer);
    string GetKey();
    void WriteTo(SerializationContext context);
}
