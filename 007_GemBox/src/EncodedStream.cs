using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using GemBox.Email.Mime;
using GemBox.Email.Msg.Properties;
using GemBox.Soap;
internal sealed class EncodedStream : ExceptionHelper
{
    public EncodedStream(Stream stream, bool itemEscapeEncodings)
    : base(stream, itemEscapeEncodings)
    {
    }
}
