// Lets the part's tests reach its internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GemBox.Email.Tests")]
