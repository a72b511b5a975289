using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

static class ResourceNames2 {
    public static readonly IEnumerable<string> Names = XmlNameTableExtensions.AsNames(typeof(ResourceNames2), new string[] { "bg-BG", "cs-CZ", "da-DK" });
}
