namespace GemBox.Spreadsheet;

using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;
using GemBox.Spreadsheet.ConditionalFormatting;


/// <summary>
/// A record with no payload. Both constructors leave the object empty, and the reader is never
/// consumed.
/// </summary>
internal sealed class EmptyRecord4 : RecordBase4
{
    #region Constructors
    
    public EmptyRecord4(BinaryRecordReader reader)
    {
    }

    public EmptyRecord4()
    {
    }

    #endregion

    #region Methods

    public override int GetRecordId()
    {
        return 279;
    }

    #endregion
}
