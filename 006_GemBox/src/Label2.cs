using System;
using System.Collections.Generic;
using System.IO;

internal sealed class Label2
{
    private string text;

    public Label2()
    {
    }

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }
}
