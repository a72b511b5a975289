using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IFormulaSink
    {
        void Reset();
        /// <summary>
        /// Returns false instead of throwing when the value is not accepted, so the sink keeps its
        /// previous value.
        /// </summary>
        bool TrySetValue(Expression value);
        Expression GetValue();
    }
}
