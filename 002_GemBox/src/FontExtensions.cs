/// <summary>
/// Resolves, compares and converts the font faces of Element2 elements. ResolveFont returns the
/// element's stored paint, or looks one up from the element's first state, then its second state,
/// then a default source. It stores the result and whether the default had to be used. SameFaceAs
/// and GetFaceHash use the same three parts (the font key and both states), so equal faces hash
/// alike. ToTypeface either reuses ResolveFont or builds a WPF Typeface that has a fallback family.
/// </summary>
internal static class FontExtensions
{
    public static FaceSource ResolveFont(this Element2 element)
    {
        // A paint that is already stored skips the whole lookup, so SetLocked is only called on
        // the first resolve.
        FaceSource rgb = element.GetPaint();

        if (rgb == null)
        {
            bool flag = false;
            IFormatState state = element.__na14d5a0a1cb46afb55fe0a10();
            CacheKey key = CacheHelper.ayyc(state);
            // When aodk() is true, the face comes from the state's cache through aucl with the
            // element's font key. Otherwise FontLoader.adca is asked, and a null answer counts as
            // not found.
            if (key.aodk())
            {
                rgb = CacheHelper.ayyd(state).inq().aucl(element.__nb5c60a544b8de739c899de4d());
            }
            else
            {
                rgb = FontLoader.adca(new ny(key, element.__nb5c60a544b8de739c899de4d()));
                flag = (rgb == null);
                // Only a failed loader lookup tries the second state from
                // __nb5cc2937332ff3eb15244637(), which is resolved in the same two ways.
                if (flag)
                {
                    state = element.__nb5cc2937332ff3eb15244637();
                    if (state != null)
                    {
                        key = CacheHelper.ayyc(state);
                        if (key.aodk())
                        {
                            rgb = CacheHelper.ayyd(state).inq().aucl(element.__nb5c60a544b8de739c899de4d());
                            flag = false;
                        }
                        else
                        {
                            rgb = FontLoader.adca(new ny(key, element.__nb5c60a544b8de739c899de4d()));
                            flag = (rgb == null);
                        }
                    }
                }
                // When neither state yields a face, the default source from FontLoader.adbs()
                // supplies one, and the element is stored as locked.
                if (flag)
                {
                    rgb = FontLoader.adbs().inq().aucl(element.__nb5c60a544b8de739c899de4d());
                }
            }
            element.SetPaint(rgb);
            element.SetLocked(flag);
            // A null from the cached path or from the default source is not retried. It raises
            // InvalidOperationException, and the message includes the first state's aodf() text.
            if (element.GetPaint() == null)
            {
                throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898285425) + element.__na14d5a0a1cb46afb55fe0a10().GetFlagsRef().aodf() + ResourceStrings.ResolveString(1898285461));
            }
        }

        return rgb;
    }

    public static bool SameFaceAs(this Element2 element, Element2 other)
    {
        if (other == null)
        {
            return false;
        }
        if (object.ReferenceEquals(element, other))
        {
            return true;
        }
        if (element.__nb5c60a544b8de739c899de4d().Equals(other.__nb5c60a544b8de739c899de4d()) && element.__na14d5a0a1cb46afb55fe0a10().Equals(other.__na14d5a0a1cb46afb55fe0a10()))
        {
            // The second states match when both are null or when the first one's Equals accepts
            // the other.
            if (element.__nb5cc2937332ff3eb15244637() != null)
            {
                return element.__nb5cc2937332ff3eb15244637().Equals(other.__nb5cc2937332ff3eb15244637());
            }
            return other.__nb5cc2937332ff3eb15244637() == null;
        }
        return false;
    }

    public static int GetFaceHash(this Element2 element)
    {
        int num = element.__na14d5a0a1cb46afb55fe0a10().GetHashCode();
        if (element.__nb5cc2937332ff3eb15244637() != null)
        {
            // The second state joins the hash only when it is present, which mirrors SameFaceAs.
            num = HashHelper2.arkl(num) + element.__nb5cc2937332ff3eb15244637().GetHashCode();
        }
        num = element.__nb5c60a544b8de739c899de4d().CombineHash(num);
        return HashHelper2.arkm(num);
    }

    public static string FaceToString(this Element2 element)
    {
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898173404), (object)element.__na14d5a0a1cb46afb55fe0a10(), (object)element.__nb5c60a544b8de739c899de4d());
    }

    public static System.Windows.Media.Typeface ToTypeface(this Element2 element, TextContent2 textContent)
    {
        // The cast throws InvalidCastException unless the element is also a FaceSource.
        if (element.IsHidden())
        {
            return ((FaceSource)(object)element).bdxb(textContent);
        }
        if (CacheHelper.ayye(element.__na14d5a0a1cb46afb55fe0a10()) != null && (element.__nb5cc2937332ff3eb15244637() == null || CacheHelper.ayye(element.__nb5cc2937332ff3eb15244637()) == FontLoader.adbt()))
        {
            return element.ResolveFont().bdxb(textContent);
        }
        FontKey2 fontKey = element.__nb5c60a544b8de739c899de4d();
        CacheKey key = CacheHelper.ayyj(element.__na14d5a0a1cb46afb55fe0a10(), fontKey, true);
        // When aodk() is true the primary family is an empty FontFamily. Otherwise it is built
        // from the key's aode() and aodf() values.
        System.Windows.Media.FontFamily fontFamily = key.aodk() ? new System.Windows.Media.FontFamily() : FontFamilyFactory.CreateFontFamily(key.aode(), key.aodf());
        System.Windows.Media.FontFamily fontFamily2 = null;
        if (element.__nb5cc2937332ff3eb15244637() != null)
        {
            key = CacheHelper.ayyj(element.__nb5cc2937332ff3eb15244637(), fontKey, true);
            fontFamily2 = FontFamilyFactory.CreateFontFamily(key.aode(), key.aodf());
        }
        // Style, weight and stretch are cast directly from the font key. The second family, if
        // there is one, becomes the Typeface's fallback family.
        return new System.Windows.Media.Typeface(fontFamily, (System.Windows.FontStyle)fontKey.GetStyle(), (System.Windows.FontWeight)fontKey.GetWeight(), (System.Windows.FontStretch)fontKey.GetStretch(), fontFamily2);
    }
}
