// Lets tests/GemBox.Imaging.Tests reach the internal classes it tests (the build makes no assembly info of its own).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GemBox.Imaging.Tests")]
