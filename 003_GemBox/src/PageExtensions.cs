/// <summary>
/// Copies content, dictionary and related values from one isc object to another. Without a mapper
/// it copies the content and dictionary values directly, copying arrays and dictionaries with
/// czfz(true). With a mapper, deepCopy chooses between a full copy through ElementBehavior.gkl and
/// passing mapper.MapObject to bxjn or arar. The same choice is then applied to the GoToPageView
/// destinations of the target's nodes.
/// </summary>
internal static class PageExtensions
{
    public static void CopyPage(this isc target, isc source, CloneMapper mapper, bool deepCopy)
    {
        Value2 dictionaryValue = source.__na04d2a1c8303bc0a2b6d61be();
        if (mapper == null)
        {
            // A non-array content value is assigned as is and only an array is copied; deie is not
            // copied on this path.
            Value2 contentValue = source.__n9b16e4e0220e93741746a70f();
            if (contentValue != null)
            {
                target.__n41be28a8c33e0b8a1c30a633(((contentValue.GetUnderlying() != PdfObjectType.Array) ? contentValue : ((PdfArray2)contentValue).czfz(true)));
            }
            if (dictionaryValue != null)
            {
                target.__n29f1d45dd37a1e61f0f75542(((PdfDictionary2)dictionaryValue).czfz(true));
            }
        }
        else
        {
            Deleter deleter = source.deie;
            if (deleter != null)
            {
                target.deie = Deleter.bpqg(deepCopy ? (PdfArray2)new ElementBehavior.gkl(mapper).bhrd((ICollectionItem)deleter.bpqc) : deleter.bpqc.bxjn(new System.Func<PdfIndirectObject, Value2>(mapper.MapObject)));
            }
            if (dictionaryValue != null)
            {
                target.__n29f1d45dd37a1e61f0f75542(deepCopy ? new ElementBehavior.gkl(mapper).bhrd((ICollectionItem)(PdfDictionary2)dictionaryValue).czfz(false) : ((PdfDictionary2)dictionaryValue).arar(new System.Func<PdfIndirectObject, Value2>(mapper.MapObject)));
                // Nodes are enumerated from target after its dictionary has been set; destinations
                // are resolved against mapper.GetLeftScope(), and one that resolves to no deleter
                // is left unchanged.
                using (NodeChain.NodeEnumerator enumerator = target.__n464ba251e88e76a716f24a44().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Node2 node = enumerator.Current;
                        if (node.__nba6be317d0ef4f66415d215d() == ActionKind.GoToPageView)
                        {
                            ValueNode3 valueNode = (ValueNode3)node;
                            Value2 destination = valueNode.cfbb();
                            if (destination != null)
                            {
                                deleter = Deleter.bpqf(destination, mapper.GetLeftScope());
                                if (deleter != null)
                                {
                                    valueNode.deky = Deleter.bpqg(deepCopy ? (PdfArray2)new ElementBehavior.gkl(mapper).bhrd((ICollectionItem)deleter.bpqc) : deleter.bpqc.bxjn(new System.Func<PdfIndirectObject, Value2>(mapper.MapObject)));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
