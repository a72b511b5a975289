using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IValueHolder<T0> : IRecordNode,
                                 XmlPayloadBase<IRecordNode>
    {
        T0 GetData();
        void SetData(T0 value);
    }
}
