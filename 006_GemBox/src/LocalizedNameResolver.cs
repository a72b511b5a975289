/*
 * Holds two NameSet groups, each with a primary, secondary and tertiary name chosen for up to
 * three language tags, and answers lookups by key string. The constructor gives each set a
 * built-in fallback for an empty primary default. It then resolves both sets with null tags, so
 * the slots are filled before any SetLocale call. ResolveName maps each recognised key to one slot
 * of one set and returns null for a null or unknown key.
 */
using System;
using System.Collections.Generic;

internal sealed class LocalizedNameResolver
{
    private NameSet firstNames;
    private NameSet secondNames;

    public LocalizedNameResolver(string a, string b, string c, Dictionary<string, string> d, string e, string f, string g, Dictionary<string, string> h)
    {
        this.firstNames = new NameSet(a, b, c, d, ResourceStrings.GetString(-1865022034));
        this.secondNames = new NameSet(e, f, g, h, ResourceStrings.GetString(-1865414398));
        this.SetLocale(null, null, null);
    }

    public void SetLocale(string a, string b, string c)
    {
        this.firstNames.Resolve(a, b, c);
        this.secondNames.Resolve(a, b, c);
    }

    public string ResolveName(string a)
    {
        if (a == null)
        {
            return null;
        }

        // Two keys select each set's primary value, and each remaining key selects a single slot.
        if (a == ResourceStrings.GetString(-1865022054) || a == ResourceStrings.GetString(-1865022071))
        {
            return this.firstNames.GetPrimaryValue();
        }

        if (a == ResourceStrings.GetString(-1865021960) || a == ResourceStrings.GetString(-1865021993))
        {
            return this.secondNames.GetPrimaryValue();
        }

        if (a == ResourceStrings.GetString(-1865022010))
        {
            return this.firstNames.GetSecondaryValue();
        }

        if (a == ResourceStrings.GetString(-1865022414))
        {
            return this.secondNames.GetSecondaryValue();
        }

        if (a == ResourceStrings.GetString(-1865022418))
        {
            return this.firstNames.GetTertiaryValue();
        }

        if (a == ResourceStrings.GetString(-1865022434))
        {
            return this.secondNames.GetTertiaryValue();
        }

        return null;
    }

    private sealed class NameSet
    {
        /// <summary>
        /// These defaults apply when no localized entry is found, and an empty primary default was
        /// replaced by the fallback e in the constructor.
        /// </summary>
        private readonly string defaultPrimary;
        private readonly string defaultSecondary;
        private readonly string defaultTertiary;
        /// <summary>
        /// Looked up first by the normalized tag and then by its fallback tags; it must be non-null
        /// whenever a non-empty tag is searched.
        /// </summary>
        private readonly Dictionary<string, string> values;
        private string primaryValue;
        private string secondaryValue;
        private string tertiaryValue;

        internal NameSet(string a, string b, string c, Dictionary<string, string> d, string e)
        {
            this.defaultPrimary = string.IsNullOrEmpty(a) ? e : a;
            this.defaultSecondary = b;
            this.defaultTertiary = c;
            this.values = d;
        }

        public string GetPrimaryValue()
        {
            return this.primaryValue;
        }

        private void SetPrimaryValue(string a)
        {
            this.primaryValue = a;
        }

        public string GetSecondaryValue()
        {
            return this.secondaryValue;
        }

        private void SetSecondaryValue(string a)
        {
            this.secondaryValue = a;
        }

        public string GetTertiaryValue()
        {
            return this.tertiaryValue;
        }

        private void SetTertiaryValue(string a)
        {
            this.tertiaryValue = a;
        }

        /// <summary>
        /// Each slot takes the non-empty value found for its own tag, using a built-in tag when the
        /// argument is null. The primary is resolved first because the other two slots copy it when
        /// nothing is found and their own default is empty.
        /// </summary>
        public void Resolve(string a, string b, string c)
        {
            string d;

            if (this.TryFindValue(a ?? ResourceStrings.GetString(-1865401833), out d) && !string.IsNullOrEmpty(d))
            {
                this.SetPrimaryValue(d);
            }
            else
            {
                this.SetPrimaryValue(this.defaultPrimary);
            }

            if (this.TryFindValue(b ?? ResourceStrings.GetString(-1865401866), out d) && !string.IsNullOrEmpty(d))
            {
                this.SetSecondaryValue(d);
            }
            else
            {
                // Example: with no secondary match and an empty secondary default, the secondary
                // equals the primary chosen just above.
                this.SetSecondaryValue(string.IsNullOrEmpty(this.defaultSecondary) ? this.GetPrimaryValue() : this.defaultSecondary);
            }

            if (this.TryFindValue(c ?? ResourceStrings.GetString(-1865401624), out d) && !string.IsNullOrEmpty(d))
            {
                this.SetTertiaryValue(d);
            }
            else
            {
                this.SetTertiaryValue(string.IsNullOrEmpty(this.defaultTertiary) ? this.GetPrimaryValue() : this.defaultTertiary);
            }
        }

        private bool TryFindValue(string a, out string b)
        {
            // A null or empty tag skips every lookup and reports no match.
            if (!string.IsNullOrEmpty(a))
            {
                string c = LanguageTags.Normalize(a);

                // A null normalization skips the direct lookup. The fallback tags are then tried
                // in the order GetFallbacks yields them, and the first hit wins.
                if (c != null && this.values.TryGetValue(c, out b))
                {
                    return true;
                }

                foreach (string e in LanguageTags.GetFallbacks(a))
                {
                    if (this.values.TryGetValue(e, out b))
                    {
                        return true;
                    }
                }
            }

            b = null;
            return false;
        }
    }
}
