/// <summary>
/// Builds a font descriptor from a font name and simulation flags. It first tries FontRegistry by
/// name and simulation, then, only when no simulation is requested, by the name with commas turned
/// into hyphens. If the family, weight or stretch is still missing, it cleans the name with two
/// regexes and asks FontResolver2 for the closest match. It fills in only the values the caller did
/// not supply, then builds the descriptor.
/// </summary>
internal static class FontMatcher {
    private static readonly System.Text.RegularExpressions.Regex removePattern = RegexFactory.rad(ResourceStrings.GetString(-1864707972), System.Text.RegularExpressions.RegexOptions.None);

    private static readonly System.Text.RegularExpressions.Regex prefixPattern = RegexFactory.rad(ResourceStrings.GetString(-1864708012), System.Text.RegularExpressions.RegexOptions.None);

    public static FontDescriptor3 ResolveFont(string name, FontSimulation simulation, string familyName, System.Nullable<djb> style, System.Nullable<ijz> weight, System.Nullable<bod> stretch) {
        FontDescriptor3 font = FontRegistry.xoq(name, simulation);
        if (font != null) {
            return font;
        }
        // Commas become hyphens, and that form is used for the second registry lookup and for the
        // resolver.
        name = name.Replace(',', '-');
        if (simulation == 0) {
            font = FontRegistry.xop(name);
            if (font != null) {
                return font;
            }
        }
        // When the family, weight and stretch are all given, the resolver is skipped and a null
        // style falls back to default(djb).
        if (familyName == null || !weight.HasValue || !stretch.HasValue) {
            // removePattern runs first, and prefixPattern then prefixes each of its matches with a
            // resource string.
            name = prefixPattern.Replace(removePattern.Replace(name, string.Empty), match => ResourceStrings.GetString(-1865220374) + match.Value);
            int styleValue;
            if (style != null) {
                styleValue = (int)style.Value;
            } else if ((simulation & FontSimulation.ItalicSimulation) != 0) {
                styleValue = 1;
            } else {
                styleValue = 0;
            }
            FontStyle2 requestedStyle = new FontStyle2(styleValue);
            int weightValue;
            if (weight != null) {
                weightValue = (int)weight.GetValueOrDefault();
            } else if ((simulation & FontSimulation.BoldSimulation) != 0) {
                // 700 and 400 are the usual bold and normal weights. Bold simulation asks for bold
                // when no weight is given.
                weightValue = 700;
            } else {
                weightValue = 400;
            }
            // The name is passed twice. The last three flags tell the resolver whether style,
            // weight and stretch were requested explicitly or implied by simulation.
            FontResolver2.ResolveFont(requestedStyle, new FontWeight(weightValue), new FontStretch((int)stretch.GetValueOrDefault(bod.Normal)), name, name, null, out var resolvedStyle, out var resolvedWeight, out var resolvedStretch, out var resolvedFamily, out var resolvedName, style != null || (simulation & FontSimulation.ItalicSimulation) != 0, weight != null || (simulation & FontSimulation.BoldSimulation) != 0, stretch != null);
            if (familyName == null) {
                familyName = resolvedFamily;
            }
            if (style == null) {
                style = new System.Nullable<djb>((djb)resolvedStyle.bsag);
                // An italic simulation whose resolved face is Normal is reported as Oblique.
                if ((simulation & FontSimulation.ItalicSimulation) != 0 && style == djb.Normal) {
                    style = djb.Oblique;
                }
            }
            if (weight == null) {
                weight = (ijz)resolvedWeight.tvj();
                // With bold simulation, a resolved weight of 400 or less is raised to Bold. For
                // example, 300 becomes Bold, while 600 stays 600.
                if ((simulation & FontSimulation.BoldSimulation) != 0 && (int)weight.Value <= 400) {
                    weight = ijz.Bold;
                }
            }
            if (stretch == null) {
                stretch = (bod)resolvedStretch.aibj();
            }
        }
        return new FontDescriptor3(new alx(familyName), style.GetValueOrDefault(), weight.GetValueOrDefault(), stretch.GetValueOrDefault(), null);
    }
}
