// Lets the part's test project reach the internal classes it tests.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GemBox.Pdf.Tests")]
