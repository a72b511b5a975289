using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


internal interface IGeometryStore
{
    ValueDescriptor GetRoot();

    void Draw(IColorProperty color, ClipShape clip);

    Value2 GetNode(GraphicsStateCache state);

    void SetNode(GraphicsStateCache state, Value2 node);

    bool AreEqual(Value2 first, Value2 second);

    int GetDepth(Value2 node);
}
