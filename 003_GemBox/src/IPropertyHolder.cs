using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

interface IPropertyHolder
{
    bool IsLocked();
    void SetLocked(bool value);
    ImageSize GetBag();
    FontHandle GetValueSet();
    VerticalAlignment4 GetOptionSet();
}
