// Lets the part's tests (tests/GemBox.Document.Tests) reach the internal classes they test.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GemBox.Document.Tests")]
