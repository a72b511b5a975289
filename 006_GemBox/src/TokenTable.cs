/*
 * Classifies each character of a text run, filling parallel buffers with its class from llg and
 * its bracket type, plus, for brackets, a value taken from the paired or own character, and
 * raising summary flags as it goes. Parse must run before the list getters, which return views
 * made by bogm at the end of Parse. SaveState and RestoreState move kinds and types to and from
 * the saved buffers, so later changes to them can be undone.
 */
using System;
using System.Collections.Generic;

internal sealed class TokenTable{

    private readonly List<Int32> offsets = new List<Int32> ();
    private hdh<wu> kinds;
    private hdh<ek> types;
    private hdh<Int32> levels;
    private hdh<wu> savedKinds;
    private hdh<ek> savedTypes;
    private hdh<SByte> flags;
    private SByte lastFlag;
    private Boolean hasOpen;
    private Boolean hasClose;
    private Boolean hasError;
    private amc<wu> kindList;
    private amc<ek> typeList;
    private amc<Int32> levelList;
    public TokenTable (){}public SByte GetLastFlag () {
        return this.lastFlag;
    }
    private void SetLastFlag(SByte a) { 
            this.lastFlag = a; 
    }
    public Boolean GetHasOpen () {
        return this.hasOpen;
    }
    private void SetHasOpen(Boolean a) { 
            this.hasOpen = a; 
    }
    public Boolean GetHasClose () {
        return this.hasClose;
    }
    private void SetHasClose(Boolean a) { 
            this.hasClose = a; 
    }
    public Boolean GetHasError () {
        return this.hasError;
    }
    private void SetHasError(Boolean a) { 
            this.hasError = a; 
    }
    public Int32 GetCount () {
        return this.kinds.bogg ();
    }
    public amc<wu> GetKindList () {
        return this.kindList;
    }
    private void SetKindList(amc<wu> a) { 
            this.kindList = a; 
    }
    public amc<ek> GetTypeList () {
        return this.typeList;
    }
    private void SetTypeList(amc<ek> a) { 
            this.typeList = a; 
    }
    public amc<Int32> GetLevelList () {
        return this.levelList;
    }
    private void SetLevelList(amc<Int32> a) { 
            this.levelList = a; 
    }
    public void Parse (ReadOnlySpan<Char> text, SByte paragraphLevel) {
        Int32 v, j;

            // The three buffers are sized from qym's count while j advances once per enumerated
            // item, so that count must cover every item the enumerator yields.
            v = FontMetrics2.qym (text);
            this.kinds.bogh (v);
            this.types.bogh (v);
            this.levels.bogh (v);
            this.offsets.Clear ();

            // lastFlag starts at the paragraph level and the three Boolean flags are reset, so
            // nothing carries over from an earlier Parse.
            this.SetLastFlag (paragraphLevel);
            this.SetHasOpen (false);
            this.SetHasClose (false);
            this.SetHasError (false);

            j = 0;
            var enumerator = new CharSpanEnumerator (text);
            while (enumerator.MoveNext ()) {

                FontMetrics2 codepoint = enumerator.GetCurrent ();
                ae properties = FontMetrics2.qyo (codepoint);
                wu o = properties.llg ();

                this.kinds[j] = o;
                // Both tests rely on the declared order of the wu members: the first range sets
                // hasClose and the second sets hasError.
                if (o >= wu.LeftToRightEmbedding && o <= wu.PopDirectionalFormat) {
                    this.SetHasClose (true);
                } else if (o >= wu.LeftToRightIsolate && o <= wu.PopDirectionalIsolate) {
                    this.SetHasError (true);
                }

                ek bracket = properties.llh ();
                this.types[j] = bracket;
                // Only bracket entries get a levels value, and both bracket types set hasOpen; an
                // opening bracket reads qyn of its paired character, a closing one qyn of itself.
                if (bracket == ek.Open) {
                    FontMetrics2 paired;
                    properties.lli (out paired);
                    this.levels[j] = FontMetrics2.qyn (paired).qxp ();
                    this.SetHasOpen (true);
                } else if (bracket == ek.Close) {
                    this.levels[j] = FontMetrics2.qyn (codepoint).qxp ();
                    this.SetHasOpen (true);
                }

                j++;
            }

            this.SetKindList (this.kinds.bogm ());
            this.SetTypeList (this.types.bogm ());
            this.SetLevelList (this.levels.bogm ());
    }
    public void SaveState () {
        // Only kinds and types pass through the saved buffers, by bogk then bogj; levels, flags
        // and the Boolean fields are neither saved nor restored.
        this.savedKinds.bogk ();
        ArraySlice2<wu> currentKinds = (ArraySlice2<wu>)this.kinds.bogm ();
        this.savedKinds.bogj (in currentKinds);
        this.savedTypes.bogk ();
        ArraySlice2<ek> currentTypes = (ArraySlice2<ek>)this.types.bogm ();
        this.savedTypes.bogj (in currentTypes);
    }
    public void RestoreState () {
        this.kinds.bogk ();
        ArraySlice2<wu> storedKinds = (ArraySlice2<wu>)this.savedKinds.bogm ();
        this.kinds.bogj (in storedKinds);
        this.types.bogk ();
        ArraySlice2<ek> storedTypes = (ArraySlice2<ek>)this.savedTypes.bogm ();
        this.types.bogj (in storedTypes);
    }
    public amc<SByte> GetFlags (Int32 length) {
        // bogk runs on the flags buffer before bogj(length, false) returns the result.
        this.flags.bogk ();
        return this.flags.bogj (length, false);
    }
}
