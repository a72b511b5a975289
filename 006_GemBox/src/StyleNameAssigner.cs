/*
 * Gives each style in a collection a unique name, kept in a style-to-name map. Styles with a
 * non-empty cmpb value are named from it first, and the remaining styles are named from
 * Style.Name, so the first group claims the plain names. A clash takes the lowest free numeric
 * suffix.
 */
using System.Linq;

internal sealed class StyleNameAssigner
{
   private readonly System.Collections.Generic.Dictionary<GemBox.Document.Style, string> styleNames;

   public StyleNameAssigner()
   {
      styleNames = new System.Collections.Generic.Dictionary<GemBox.Document.Style, string>();
   }

   public System.Collections.Generic.IDictionary<GemBox.Document.Style, string> GetStyleNames()
   {
      return styleNames;
   }

   /// <summary>
   /// Null and unnamed styles both yield null.
   /// </summary>
   public string GetStyleName(GemBox.Document.Style style)
   {
      string name;
      if (style == null || !styleNames.TryGetValue(style, out name))
      {
         return null;
      }
      return name;
   }

   public void AssignNames(GemBox.Document.StyleCollection styles)
   {
      var usedNames = new System.Collections.Generic.Dictionary<string, GemBox.Document.Style>();
      AssignNames(styles.Where(style => !string.IsNullOrEmpty(style.cmpb())), usedNames, style => style.cmpb());
      AssignNames(styles.Where(style => string.IsNullOrEmpty(style.cmpb())), usedNames, style => style.Name);
   }

   private void AssignNames(System.Collections.Generic.IEnumerable<GemBox.Document.Style> styles, System.Collections.Generic.Dictionary<string, GemBox.Document.Style> usedNames, System.Func<GemBox.Document.Style, string> nameSelector)
   {
      foreach (var style in styles)
      {
         var baseName = nameSelector(style);
         int suffix = 0;
         string name = baseName;
         // If 'Heading' is taken, the next style with base 'Heading' becomes 'Heading1', then
         // 'Heading2'. The check runs against every name handed out so far, suffixed ones
         // included.
         while (usedNames.ContainsKey(name))
         {
            suffix++;
            name = baseName + suffix;
         }
         usedNames.Add(name, style);
         // Dictionary.Add throws if a style is named twice, for example when AssignNames runs
         // again on the same instance.
         styleNames.Add(style, name);
      }
   }
}
