/*
 * Prepares a layout item's text runs for bidirectional display. Each run is cut at the first index
 * where the character category reported by FontUtils changes. Runs that follow one another are
 * then chained to their neighbours, even across formatted-text and container boundaries. With
 * shaping on, Arabic-letter runs are reshaped using their neighbours' characters,
 * category-specific marks are removed, paired characters in neutral runs are swapped, and numeric
 * runs inside right-to-left text are rewritten. The static entry points wrap one short-lived
 * instance around the item, and EnumerateRuns and EnumerateFormattedTexts decide which elements
 * each pass sees.
 */
using System.Collections.Generic;
using FormattedTextElement=External.Rendering.DocumentObjectModel.FormattedText;
internal sealed class BidiReorderer
{
    #region Fields of the BidiReorderer class
    /// <summary>
    /// The item whose elements every pass reads and rewrites in place; it is set once, in the
    /// constructor.
    /// </summary>
    private readonly LayoutItem layoutItem;
    #endregion
    #region Constructors of the BidiReorderer class
    public BidiReorderer (LayoutItem item)
    {
        layoutItem=item;}
    #endregion
    #region Methods of the BidiReorderer class
    public static void ProcessBidi (LayoutItem item,bool applyShaping)
    {
        new BidiReorderer(item).ProcessBidi(applyShaping);}
    public static void ProcessBidiIfNeeded(LayoutItem item,bool applyShaping)
    {
        new BidiReorderer(item).ProcessBidiIfNeeded(applyShaping);}
    private void ProcessBidiIfNeeded(bool applyShaping)
    {
        // An item with no strong character is left untouched and is not marked through
        // SetIsSelected.
        if (HasStrongCharacters())
        {
            layoutItem.SetIsSelected(true);
            ProcessBidi(applyShaping);}}
    private bool HasStrongCharacters()
    {
        // Scans every run EnumerateRuns yields, table runs included, and stops at the first strong
        // character; an item with no runs, or only empty runs, gives false.
        foreach (OutlineItem run in EnumerateRuns(layoutItem))
        {
            for (int i=0;i<run.GetName().Length;i++)
            {
                if (FontUtils.IsStrongChar(run.GetName(),i))
                    return true;}}
        return false;}
    private void ProcessBidi(bool applyShaping)
    {
        // Splitting comes first so that linking chains the final runs, and linking must precede
        // shaping because ShapeRun reads the neighbours it sets; without applyShaping only these
        // two steps run.
        SplitRuns();
        LinkRuns();
        if (applyShaping)
        {
            ShapeArabicRuns();
            RemoveDirectionMarks();
            MirrorBrackets();
            ProcessNumericRuns();}}
    private void SplitRuns()
    {
        foreach (FormattedTextElement text in EnumerateFormattedTexts(layoutItem))
        {
            // SplitRun adds an element while this walk is under way, so the next element is taken
            // from the current one only after SplitRun returns.
            for (LayoutElement element=text.Elements.bqpt;element!=null;element=element.aerh())
            {
                OutlineItem run=element as OutlineItem;
                if (run!=null)
                    SplitRun(run);}}}
    private static void SplitRun(OutlineItem run)
    {
        // An empty run keeps its category unchanged and is never split.
        if (run.GetName().Length==0)
            return;
        // The run's category comes from its first character, and later characters are compared
        // against it.
        run.SetFont(FontUtils.GetCharCategory(run.GetName(),0));
        for (int i=1;i<run.GetName().Length;i++)
        {
            // A low surrogate is never a split point, so a surrogate pair stays in one run;
            // nonspacing marks never cause a cut, whatever the run's category.
            if (!char.IsLowSurrogate(run.GetName()[i]))
            {
                FontHandle2 category=FontUtils.GetCharCategory(run.GetName(),i);
                if (category!=FontHandle2.NonspacingMark&&category!=run.GetFont())
                {
                    // The tail from index i becomes a new run, whose range is derived through
                    // SpanHelper.SetLimit when the run has a document, and the original keeps the
                    // first i characters. For example, a six-character run whose first differing
                    // character is at i = 3 keeps three characters and hands three to the new run.
                    // Each call handles only the first boundary.
                    run.GetAnchor().acuh(run,new OutlineItem(run.GetName().Substring(i),false,run.GetDocument()!=null?SpanHelper.SetLimit(run.GetDocument(),i):null));
                    run.SetName(run.GetName().Substring(0,i));
                    run.abgy(run.GetDocument()?.Translate(0,i));
                    return;}}}}
    private void LinkRuns()
    {
        // previous carries the last run across formatted texts and containers, so runs separated
        // only by those boundaries are still chained.
        OutlineItem previous=null;
        foreach (LayoutElement element in layoutItem.Elements)
        {
            FormattedTextElement text=element as FormattedTextElement;
            if (text!=null)
            {
                LinkRuns(text,ref previous);
                continue;}
            NamedElementContainer container=element as NamedElementContainer;
            if (container!=null)
            {
                // Only the formatted-text children of a container are linked; its other children
                // neither link runs nor break the chain.
                foreach (LayoutElement child in container.Elements)
                {
                    FormattedTextElement childText=child as FormattedTextElement;
                    if (childText!=null)
                        LinkRuns(childText,ref previous);}
                continue;}
            // fnw elements leave the chain intact; any other element breaks it, so the runs on
            // either side are not linked.
            if (element is fnw)
                continue;
            previous=null;}}
    private static void LinkRuns(FormattedTextElement text,ref OutlineItem previous)
    {
        foreach (LayoutElement element in text.Elements)
        {
            OutlineItem run=element as OutlineItem;
            // Any non-run element inside the text ends the chain, and the first run after it
            // starts a new one.
            if (run!=null)
            {
                if (previous==null)
                    previous=run;
                else
                {
                    // The link runs both ways: the earlier run's next sibling is this run, and
                    // this run's first child is the earlier run. ShapeRun reads both.
                    previous.SetNextSibling(run);
                    run.SetFirstChild(previous);
                    previous=run;}}
            else
                previous=null;}}
    private void ShapeArabicRuns()
    {
        foreach (OutlineItem run in EnumerateRuns(layoutItem))
        {
            // Only runs whose category is ArabicLetter are reshaped, and their text is replaced
            // with ShapeRun's result.
            if (run.GetFont()==FontHandle2.ArabicLetter)
                run.SetName(ShapeRun(run));}}
    private void RemoveDirectionMarks()
    {
        foreach (OutlineItem run in EnumerateRuns(layoutItem))
        {
            // Each of three categories has its own resource string removed from the run's text;
            // runs of any other category are left as they are.
            switch (run.GetFont())
            {
                case FontHandle2.LeftToRight:
                    run.SetName(run.GetName().Replace(ResourceStrings.ResolveString(1898335534),string.Empty));
                    break;
                case FontHandle2.RightToLeft:
                    run.SetName(run.GetName().Replace(ResourceStrings.ResolveString(1898335527),string.Empty));
                    break;
                case FontHandle2.BoundaryNeutral:
                    run.SetName(run.GetName().Replace(ResourceStrings.ResolveString(1898335576),string.Empty));
                    break;
                default:break;}}}
    private static string ShapeRun(OutlineItem run)
    {
        char? previous,next;
        previous=next=null;
        // previous is the last character of the linked earlier run and next is the first character
        // of the linked later run; a missing or empty neighbour leaves null on that side.
        if(run.GetFirstChild()!=null&&run.GetFirstChild().GetName().Length>0)
            previous=run.GetFirstChild().GetName()[run.GetFirstChild().GetName().Length-1];
        if (run.GetNextSibling()!=null&&run.GetNextSibling().GetName().Length>0)
            next=run.GetNextSibling().GetName()[0];
        return ArabicShaper.ShapeWithBoundary(run.GetName(),previous,next);}
    private void ProcessNumericRuns()
    {
        foreach (FormattedTextElement text in EnumerateFormattedTexts(layoutItem))
        {
            foreach (LayoutElement element in text.Elements)
            {
                OutlineItem run=element as OutlineItem;
                // Only runs sitting directly inside a formatted text whose RightToLeft is set, and
                // whose category IsNumericCategory accepts, are rewritten through ack.ptu.
                if (run!=null&&IsNumericCategory(run.GetFont())&&text.RightToLeft)
                    run.SetName(ack.ptu(run.GetName()));}}}
    private void MirrorBrackets()
    {
        // The whole pass is skipped unless layoutItem.GetSpacing().tom() is true.
        if (!layoutItem.GetSpacing().tom())
            return;
        LinkedList<BracketEntry> openBrackets=new LinkedList<BracketEntry>();
        // direction holds the category of the last LeftToRight, RightToLeft or ArabicLetter run
        // seen, and starts as RightToLeft.
        FontHandle2 direction=FontHandle2.RightToLeft;
        foreach (OutlineItem run in EnumerateRuns(layoutItem))
        {
            if (run.GetFont()==FontHandle2.LeftToRight||run.GetFont()==FontHandle2.RightToLeft||run.GetFont()==FontHandle2.ArabicLetter)
                direction=run.GetFont();
            // Only OtherNeutral runs are scanned. Characters that FontUtils.IsWhitespaceChar
            // accepts are pushed as openers together with the current direction. Characters that
            // FontUtils.IsControlChar accepts are matched as closers against the newest opener
            // equal to their MapCase value.
            if (run.GetFont()==FontHandle2.OtherNeutral)
            {
                for (int i=0;i<run.GetName().Length;i++)
                {
                    char ch=run.GetName()[i];
                    if (FontUtils.IsWhitespaceChar(ch))
                        openBrackets.AddFirst(new BracketEntry(ch,run,i,direction));
                    else if (FontUtils.IsControlChar(ch))
                    {
                        BracketEntry opening=PopMatchingBracket(openBrackets,ch);
                        // A matched pair is rewritten unless both the opener's recorded direction
                        // and the current direction are LeftToRight. The opener then takes the
                        // closer's character, and the closer takes MapCase of it, which is the
                        // opener's old character, so the two swap. Unmatched closers and leftover
                        // openers never change.
                        if (opening!=null&&(opening.Direction()!=FontHandle2.LeftToRight||direction!=FontHandle2.LeftToRight))
                        {
                            opening.Run().SetName(ReplaceChar(opening.Run().GetName(),opening.Index(),ch));
                            run.SetName(ReplaceChar(run.GetName(),i,FontUtils.MapCase(ch)));}}}}}}
    private static BracketEntry PopMatchingBracket(LinkedList<BracketEntry> openBrackets,char closing)
    {
        // Entries are added at the front, so a search from First finds the most recently opened
        // match and nested pairs match innermost first; removing the entry lets it pair only once.
        char opening=FontUtils.MapCase(closing);
        for (LinkedListNode<BracketEntry> node=openBrackets.First;node!=null;node=node.Next)
        {
            if (node.Value.Character()==opening)
            {
                openBrackets.Remove(node);
                return node.Value;}}
        return null;}
    private static string ReplaceChar(string text,int index,char replacement)
    {
        // Returns a new string of the same length, so indices recorded in BracketEntry stay valid
        // after earlier swaps.
        char[] chars=text.ToCharArray();
        chars[index]=replacement;
        return new string(chars);}
    public static System.Collections.Generic.IEnumerable<FormattedTextElement> EnumerateFormattedTexts(LayoutItem item)
    {
        // Yields formatted texts at the top level and those directly inside a
        // NamedElementContainer; deeper nesting is not searched.
        foreach (LayoutElement element in item.Elements)
        {
            FormattedTextElement text=element as FormattedTextElement;
            if (text!=null)
                yield return text;
            else
            {
                NamedElementContainer container=element as NamedElementContainer;
                if (container!=null)
                {
                    foreach (LayoutElement child in container.Elements)
                    {
                        FormattedTextElement childText=child as FormattedTextElement;
                        if (childText!=null)
                            yield return childText;}}}}}
    public static System.Collections.Generic.IEnumerable<OutlineItem> EnumerateRuns(LayoutItem item)
    {
        // Yields, in element order, top-level runs, runs directly inside a NamedElementContainer,
        // and every entry of an fnw's ObjectTable.
        foreach (LayoutElement element in item.Elements)
        {
            OutlineItem run=element as OutlineItem;
            if (run!=null)
                yield return run;
            else
            {
                NamedElementContainer container=element as NamedElementContainer;
                if (container!=null)
                {
                    foreach (LayoutElement child in container.Elements)
                    {
                        OutlineItem childRun=child as OutlineItem;
                        if (childRun!=null)
                            yield return childRun;}
                    continue;}
                fnw table=element as fnw;
                if (table!=null)
                {
                    foreach (OutlineItem tableRun in table.ObjectTable)
                        yield return tableRun;}}}}
    private static bool IsNumericCategory(FontHandle2 category)
    {
        switch (category)
        {
            case FontHandle2.EuropeanNumber:
            case FontHandle2.ArabicNumber:
            case FontHandle2.CommonSeparator:
            case FontHandle2.EuropeanTerminator:
            case FontHandle2.ParagraphSeparator:
                return true;
            default:return false;}}
    public static bool StartsWithRtl(LayoutItem item)
    {
        // Only the first non-whitespace character across all runs decides the result, which is
        // whether FontUtils.IsStrongChar accepts it; the result is false when no such character
        // exists.
        foreach (OutlineItem run in EnumerateRuns(item))
        {
            for (int i=0;i<run.GetName().Length;i++)
            {
                if (!char.IsWhiteSpace(run.GetName()[i]))
                    return FontUtils.IsStrongChar(run.GetName(),i);}}
        return false;}
    #endregion
    #region Other members of the BidiReorderer class
    /// <summary>
    /// Records an opener that MirrorBrackets found: its character, the run and index holding it,
    /// and the direction in force at that point, so that a later closer can rewrite it in place.
    /// </summary>
    private sealed class BracketEntry
    #region Members of the BracketEntry class
    {
        private readonly char character;
        private readonly OutlineItem run;
        private readonly System.Int32 index;
        private readonly FontHandle2 direction;
        public BracketEntry (char character,OutlineItem run,System.Int32 index,FontHandle2 direction)
        {
            this.character=character;
            this.run=run;
            this.index=index;
            this.direction=direction;}
        public char Character()
        {
            return character;}
        public OutlineItem Run()
        {
            return run;}
        public System.Int32 Index()
        {
            return index;}
        public FontHandle2 Direction()
        {
            return direction;}
    }
    #endregion
    #endregion
}
