using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

internal interface IDocumentProperties
{
    string GetTitle();

    string GetAuthor();

    DocumentPermissions GetCreationInfo();

    RelationshipInfo GetLayout();

    DocumentSettings2 GetSettings();

    PdfVersion? GetVersion();
}
