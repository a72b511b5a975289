using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

interface INativeWrapper
{
    Configuration GetConfiguration();
}
