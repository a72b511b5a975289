using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

internal interface IHasName : Expression
{
    string GetName();
}
