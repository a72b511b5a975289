// Lets the test project reach the internal classes it tests.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GemBox.Presentation.Tests")]
