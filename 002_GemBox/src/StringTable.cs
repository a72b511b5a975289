/// <summary>
/// Holds two strings, each resolved once from ResourceStrings by numeric id in the static
/// constructor.
/// </summary>
internal static class StringTable
{
   public static readonly string primaryToken;
   public static readonly string secondaryToken;

   static StringTable()
   {
      primaryToken = ResourceStrings.ResolveString(1898330836);
      secondaryToken = ResourceStrings.ResolveString(1898330853);
   }
}
