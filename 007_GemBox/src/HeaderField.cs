using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
#region ReSharper warnings
#pragma warning disable 3021
#endregion
#pragma warning disable 1591
internal sealed class HeaderField : HeaderEditor
{
    private string value;

    public HeaderField(GemBox.Email.Mime.Header header)
        : base(false, header)
    {
    }

    public string GetValue()
    {
        return value;
    }

    public void SetValue(string value)
    {
        this.value = value;
    }
}
