using System;
using System.Collections;
using System.Runtime.InteropServices;
using GemBox.Pdf.Forms;

namespace GemBox.Pdf;

/// <summary>
/// Helper class to interact with GemBox.Pdf assembly through COM from non .NET programming languages.
/// </summary>
/// <example>
/// <code language="VBScript">
/// &lt;script language="VBScript">
/// Dim com
/// Set com = CreateObject("GemBox.Pdf.ComHelper")
/// com.SetLicense("your license key")
///
/// Dim document1
/// Set document1 = com.Load("c:\in.pdf")
///
/// Dim document2
/// Set document2 = com.LoadWithOptions("c:\in.pdf", CreateObject("GemBox.Pdf.PdfLoadOptions"))
///
/// com.Save(document2, "c:\out.pdf")
///
/// Dim fields
/// Set fields = com.GetFormFields(document1)
///
/// Dim field
/// Set field = fields.Item(0)
///
/// WScript.Echo(field.Name)
/// &lt;/script&gt;
/// </code>
/// </example>
[ComVisible(true)]
public class ComHelper
{
    /// <summary>
    /// Sets a serial key used for license validation.
    /// </summary>
    /// <param name="serialKey">The serial key used for license validation.</param>
    public void SetLicense(string serialKey) => ComponentInfo.SetLicense(serialKey);

    /// <summary>
    /// Opens a PDF document from the specified physical path.
    /// </summary>
    /// <param name="path">The file to be opened.</param>
    /// <returns>An instance of the <see cref="PdfDocument"/> class.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
    /// <exception cref="FileNotFoundException"><paramref name="path"/> is not found.</exception>
    /// <exception cref="IOException">Implementation-specific IO error.</exception>
    /// <exception cref="PathTooLongException">Length of <paramref name="path"/> exceeds the maximum length defined for the system.</exception>
    public PdfDocument Load(string path) => PdfDocument.Load(path);

    /// <summary>
    /// Opens a PDF document from the specified physical path with the specified options.
    /// </summary>
    /// <param name="path">The file to be opened.</param>
    /// <param name="options">The options that specify how a PDF document is loaded.</param>
    /// <returns>An instance of the <see cref="PdfDocument"/> class.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
    /// <exception cref="FileNotFoundException"><paramref name="path"/> is not found.</exception>
    /// <exception cref="IOException">Implementation-specific IO error.</exception>
    /// <exception cref="PathTooLongException">Length of <paramref name="path"/> exceeds the maximum length defined for the system.</exception>
    public PdfDocument LoadWithOptions(string path, object options) => PdfDocument.Load(path, (PdfLoadOptions)options);

    /// <summary>
    /// Saves the PDF document to the specified path, using PDF file format.
    /// </summary>
    /// <param name="document">The document to be saved.</param>
    /// <param name="path">The file where PDF data will be written (will be overwritten if it already exists).</param>
    /// <exception cref="ArgumentNullException"><paramref name="document"/> or <paramref name="path"/> is <see langword="null"/>.</exception>
    /// <exception cref="ArgumentException"><paramref name="document"/> doesn't contain any pages.</exception>
    /// <exception cref="ObjectDisposedException"><see cref="PdfDocument.Pages"/> collection is disposed.</exception>
    /// <exception cref="DirectoryNotFoundException"><paramref name="path"/> is invalid (it may not exist).</exception>
    /// <exception cref="IOException">Implementation-specific IO error.</exception>
    /// <exception cref="PathTooLongException">Length of <paramref name="path"/> exceeds the maximum length defined for the system.</exception>
    /// <exception cref="UnauthorizedAccessException">Write access to <paramref name="path"/> is denied.</exception>
    public void Save(object document, string path)
    {
        // Checks for null before the cast so a missing document raises ArgumentNullException
        // instead of NullReferenceException; a non-null object of another type still fails the
        // cast with InvalidCastException.
        PdfArgumentChecks.ThrowIfNull(document, PdfResourceStrings.ResolveString(1898344911));
        ((PdfDocument)document).Save(path);
    }

    /// <summary>
    /// Gets the form fields from the specified document.
    /// </summary>
    /// <param name="document">The document from which to get the form fields.</param>
    /// <returns>An Arraylist containing collections of <see cref="PdfField"/></returns>
    /// <exception cref="ArgumentNullException"><paramref name="document"/> is <see langword="null"/>.</exception>
    /// <exception cref="ObjectDisposedException"><see cref="PdfDocument.Pages"/> collection is disposed.</exception>
    public ArrayList GetFormFields(object document)
    {
        // Same null check as Save, done before the cast and before the Form property is read.
        PdfArgumentChecks.ThrowIfNull(document, PdfResourceStrings.ResolveString(1898344911));
        // Fields are copied into an ArrayList because a COM caller can index it with Item; the
        // returned list is a snapshot and does not follow later changes to the form.
        ArrayList formFields = new ArrayList();
        // Each entry keeps the order of Form.Fields; an empty form yields an empty list rather
        // than null.
        foreach (var item in ((PdfDocument)document).Form.Fields) formFields.Add(item);
        // The list holds the field objects themselves, so changing a field through the list
        // changes the document.
        return formFields;
    }
}
