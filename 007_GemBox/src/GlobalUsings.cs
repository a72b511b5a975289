// Names the files use for types that .NET itself has (the original was built for older targets as well).
global using ValueMatchEnumerator = System.Text.RegularExpressions.Regex.ValueMatchEnumerator;
