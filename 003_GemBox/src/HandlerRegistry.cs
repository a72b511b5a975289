/// <summary>
/// Keeps one process-wide array of CalcFunctionBase handlers, where a handler's position is the
/// kind number a SectionHeader reports. CreateHandlers builds the array once, when the type is
/// first used. GetHandler reads it. RegisterHandler swaps an lcu placeholder slot for a caller's
/// handler. The two name methods split slots into real handlers and lcu placeholders, turning each
/// index back into a name through IdentifierTable.cgeh. Every method shares the same static array,
/// so a registration is seen by all later lookups and listings. Subclasses supply Execute.
/// </summary>
internal abstract class HandlerRegistry
{
    /// <summary>
    /// Null until the first GetIdentifierTable call, then reused.
    /// </summary>
    private static IdentifierTable identifierTable;

    /// <summary>
    /// Loads through ChromaticityTableLoader.LoadTable only while the cached field is still null,
    /// and returns the cached table after that.
    /// </summary>
    private static IdentifierTable GetIdentifierTable()
    {
        if (identifierTable == null)
        {
            identifierTable = ChromaticityTableLoader.LoadTable();
        }

        return identifierTable;
    }

    /// <summary>
    /// Filled by CreateHandlers during type initialization, so the array exists before any static
    /// method here runs. RegisterHandler overwrites slots in place, which makes this array shared
    /// mutable state for every caller in the process.
    /// </summary>
    protected static CalcFunctionBase[] Handlers = CreateHandlers();

    /// <summary>
    /// Resolves a kind index to its handler. Indexes 148 and 255 short-circuit to null. A null slot
    /// throws NotImplementedException whose message ends with the index. Any other slot is returned
    /// as is, lcu placeholders included. For example, index 0 yields the CountFunction instance.
    /// Index 55, the first null entry in CreateHandlers, throws with a message ending in 55.
    /// </summary>
    public static CalcFunctionBase GetHandler(int index)
    {
        // These two indexes are answered before the array is read, so they never reach the bounds
        // check or the null check.
        if (index == 148 || index == 255)
        {
            return null;
        }

        // There is no range check here: an index below zero or past the end throws
        // IndexOutOfRangeException.
        CalcFunctionBase handler = Handlers[index];

        // A null slot is a kind with no handler at all. An lcu slot, by contrast, is returned to
        // the caller.
        if (handler == null)
        {
            throw new System.NotImplementedException(StringTable.GetLabel(-535700979) + index.ToString());
        }

        return handler;
    }

    /// <summary>
    /// Builds the table by position: an entry's place in this list is the kind index that
    /// GetHandler, RegisterHandler and both name methods use. Inserting, removing or reordering one
    /// entry therefore shifts every later kind. Null entries are kinds that throw in GetHandler.
    /// The lcu entries, each built with its own label, are placeholders that RegisterHandler may
    /// replace. Entries taken from static fields such as FormulaFunction.beas share that one
    /// instance with other users of the field. Entries created with new belong to this array alone.
    /// </summary>
    private static CalcFunctionBase[] CreateHandlers()
    {
        return new CalcFunctionBase[]
        {
            new CountFunction(),
            new coz(),
            ColorTransformBase.HandlerSeven,
            ColorTransformBase.HandlerSix,
            ArrayFunctionBase.adjo,
            ArrayFunctionBase.adjf,
            ArrayFunctionBase.adjk,
            ArrayFunctionBase.adji,
            new isu(),
            new jva(),
            new lct(),
            new gsv(),
            ArrayFunctionBase.adjn,
            FormulaFunction.beas,
            new RoundFormatFunction(),
            FormulaFunction.beak,
            FormulaFunction.beae,
            FormulaFunction.beam,
            FormulaFunction.beao,
            new ajo(),
            FormulaFunction.beba,
            FormulaFunction.beat,
            FormulaFunction.beaw,
            FormulaFunction.beax,
            FormulaFunction.bead,
            FormulaFunction.beav,
            FormulaFunction.beaz,
            FormulaFunction.bebg,
            new cyx(),
            new RangeEvaluator(),
            new RepeatTextFunction(),
            FunctionBase3.chpo,
            FunctionBase3.ConcatenateFunction,
            new hbv(),
            new bfl(),
            new ibd(),
            new AndCombiner(),
            new LogicalOrOperation(),
            new gxa(),
            FormulaFunction.bebe,
            new lcu(StringTable.GetLabel(-535700933)),
            new lcu(StringTable.GetLabel(-535700952)),
            new lcu(StringTable.GetLabel(-535700957)),
            new ajm(new ClosestFinder()),
            new lcu(StringTable.GetLabel(-535700910)),
            new lcu(StringTable.GetLabel(-535700915)),
            ArrayFunctionBase.adjq,
            new lcu(StringTable.GetLabel(-535700870)),
            FunctionBase3.MidFunction2,
            new lcu(StringTable.GetLabel(-535700875)),
            new lcu(StringTable.GetLabel(-535700894)),
            new lcu(StringTable.GetLabel(-535700066)),
            new lcu(StringTable.GetLabel(-535700085)),
            new lcu(StringTable.GetLabel(-535700040)),
            new lcu(StringTable.GetLabel(-535700045)),
            null,
            NumericFunctionBase.alyp,
            NumericFunctionBase.alym,
            NumericFunctionBase.alyn,
            NumericFunctionBase.alyo,
            new YieldRateFunction(),
            new te(),
            new kbj(),
            new RandomFunction(),
            new MatchFunction(),
            DateSerialFunction.Instance,
            new TimeOfDayFunction(),
            emt.awep,
            emt.aweo,
            emt.awen,
            WeekdayFunction.Instance,
            emt.aweq,
            emt.awer,
            emt.awes,
            new CurrentTimeSource(),
            new lcu(StringTable.GetLabel(-535700050)),
            new ehg(),
            new fdn(),
            new OffsetFunction(),
            new lcu(StringTable.GetLabel(-535700006)),
            new lcu(StringTable.GetLabel(-535700009)),
            new lcu(StringTable.GetLabel(-535700028)),
            FunctionBase3.RightFunction,
            new lcu(StringTable.GetLabel(-535699981)),
            new lcu(StringTable.GetLabel(-535699997)),
            new lcu(StringTable.GetLabel(-535700193)),
            new lcu(StringTable.GetLabel(-535700214)),
            new lcu(StringTable.GetLabel(-535700219)),
            new lcu(StringTable.GetLabel(-535700176)),
            new lcu(StringTable.GetLabel(-535700178)),
            new lcu(StringTable.GetLabel(-535700133)),
            new lcu(StringTable.GetLabel(-535700137)),
            new lcu(StringTable.GetLabel(-535700155)),
            new lcu(StringTable.GetLabel(-535700110)),
            new lcu(StringTable.GetLabel(-535700126)),
            new lcu(StringTable.GetLabel(-535700333)),
            new lcu(StringTable.GetLabel(-535700349)),
            FormulaFunction.Handler14,
            FormulaFunction.beai,
            FormulaFunction.beag,
            new IndexedArgumentFunction(),
            new hny(),
            new Evaluator(),
            new lcu(StringTable.GetLabel(-535700304)),
            new lcu(StringTable.GetLabel(-535700308)),
            ColorTransformBase.HandlerEight,
            new lcu(StringTable.GetLabel(-535700264)),
            new lcu(StringTable.GetLabel(-535700279)),
            new lcu(StringTable.GetLabel(-535700281)),
            FormulaFunction.Handler33,
            new lcu(StringTable.GetLabel(-535700234)),
            FunctionBase3.ProperFunction,
            FunctionBase3.UpperFunction,
            FunctionBase3.LengthFunction,
            FunctionBase3.chpy,
            FunctionBase3.FindFunction,
            FunctionBase3.SearchFunction,
            FunctionBase3.ReplaceFunction,
            FunctionBase3.TrimFunction,
            new ben(),
            new kdv(),
            new ist(),
            new lcu(StringTable.GetLabel(-535700255)),
            new lcu(StringTable.GetLabel(-535700451)),
            FunctionBase3.chpu,
            new lcu(StringTable.GetLabel(-535700467)),
            ColorTransformBase.HandlerNine,
            ColorTransformBase.HandlerFour,
            ColorTransformBase.HandlerThree,
            ColorTransformBase.HandlerFive,
            new ResultResolver(),
            new lcu(StringTable.GetLabel(-535600406)),
            new lcu(StringTable.GetLabel(-535700424)),
            new lcu(StringTable.GetLabel(-535700428)),
            new lcu(StringTable.GetLabel(-535700447)),
            new lcu(StringTable.GetLabel(-535700387)),
            new lcu(StringTable.GetLabel(-535700405)),
            new lcu(StringTable.GetLabel(-535700409)),
            new lcu(StringTable.GetLabel(-535700362)),
            new lcu(StringTable.GetLabel(-535700381)),
            new lcu(StringTable.GetLabel(-535699554)),
            new lcu(StringTable.GetLabel(-535699570)),
            new lcu(StringTable.GetLabel(-535699522)),
            new lcu(StringTable.GetLabel(-535699544)),
            new lcu(StringTable.GetLabel(-535699550)),
            new lcu(StringTable.GetLabel(-535699492)),
            new lcu(StringTable.GetLabel(-535699511)),
            new lcu(StringTable.GetLabel(-535699513)),
            null,
            new lcu(StringTable.GetLabel(-535699467)),
            new lcu(StringTable.GetLabel(-535699484)),
            new lcu(StringTable.GetLabel(-535699681)),
            new lcu(StringTable.GetLabel(-535699700)),
            new lcu(StringTable.GetLabel(-535699654)),
            new lcu(StringTable.GetLabel(-535699669)),
            new lcu(StringTable.GetLabel(-535699617)),
            new lcu(StringTable.GetLabel(-535699646)),
            new lcu(StringTable.GetLabel(-535699594)),
            new lcu(StringTable.GetLabel(-535699612)),
            new lcu(StringTable.GetLabel(-535699819)),
            new lcu(StringTable.GetLabel(-535699783)),
            new lcu(StringTable.GetLabel(-535699796)),
            FunctionBase3.LowerFunction,
            new lcu(StringTable.GetLabel(-535699748)),
            new lcu(StringTable.GetLabel(-535699766)),
            new lcu(StringTable.GetLabel(-535699719)),
            new lcu(StringTable.GetLabel(-535699723)),
            new clb(),
            new DistributionFunction(),
            new kbg(),
            new lcu(StringTable.GetLabel(-535699743)),
            null,
            null,
            null,
            null,
            new lcu(StringTable.GetLabel(-535699951)),
            new lcu(StringTable.GetLabel(-535699968)),
            new lcu(StringTable.GetLabel(-535699906)),
            new lcu(StringTable.GetLabel(-535699927)),
            new lcu(StringTable.GetLabel(-535699929)),
            new lcu(StringTable.GetLabel(-535699881)),
            new lcu(StringTable.GetLabel(-535699899)),
            new lcu(StringTable.GetLabel(-535699856)),
            ArrayFunctionBase.adjl,
            FormulaFunction.beau,
            new lcu(StringTable.GetLabel(-535699859)),
            new lcu(StringTable.GetLabel(-535699045)),
            new lcu(StringTable.GetLabel(-535699058)),
            new lcu(StringTable.GetLabel(-535699010)),
            new lcu(StringTable.GetLabel(-535699040)),
            ColorTransformBase.HandlerTwo,
            new lcu(StringTable.GetLabel(-535698977)),
            new lcu(StringTable.GetLabel(-535698995)),
            new lcu(StringTable.GetLabel(-535698952)),
            ArrayFunctionBase.adjr,
            new lcu(StringTable.GetLabel(-535698955)),
            new lcu(StringTable.GetLabel(-535698973)),
            FormulaFunction.Handler34,
            ColorTransformBase.HandlerOne,
            new lcu(StringTable.GetLabel(-535699169)),
            new lcu(StringTable.GetLabel(-535699187)),
            new lcu(StringTable.GetLabel(-535699139)),
            null,
            null,
            new lcu(StringTable.GetLabel(-535699154)),
            new lcu(StringTable.GetLabel(-535699107)),
            new lcu(StringTable.GetLabel(-535699127)),
            new lcu(StringTable.GetLabel(-535699129)),
            new lcu(StringTable.GetLabel(-535699082)),
            new lcu(StringTable.GetLabel(-535699102)),
            new lcu(StringTable.GetLabel(-535699297)),
            new lcu(StringTable.GetLabel(-535699318)),
            FormulaFunction.bebi,
            FormulaFunction.Handler31,
            new lcu(StringTable.GetLabel(-535699323)),
            new lcu(StringTable.GetLabel(-535699265)),
            new czf(),
            null,
            null,
            new AddressFunction(),
            new avr(),
            new TodayDateProvider(),
            new lcu(StringTable.GetLabel(-535699286)),
            null,
            null,
            null,
            null,
            ArrayFunctionBase.adjj,
            new ProductFunction(),
            FormulaFunction.beal,
            FormulaFunction.beaf,
            FormulaFunction.bean,
            FormulaFunction.Handler07,
            FormulaFunction.beah,
            FormulaFunction.beap,
            new ajm(new SingleValueSlot()),
            new lcu(StringTable.GetLabel(-535699292)),
            new lcu(StringTable.GetLabel(-535699241)),
            new lcu(StringTable.GetLabel(-535699258)),
            new lcu(StringTable.GetLabel(-535699210)),
            new lcu(StringTable.GetLabel(-535699225)),
            new lcu(StringTable.GetLabel(-535699446)),
            new lcu(StringTable.GetLabel(-535699393)),
            new lcu(StringTable.GetLabel(-535699423)),
            new lcu(StringTable.GetLabel(-535699361)),
            new lcu(StringTable.GetLabel(-535699382)),
            new lcu(StringTable.GetLabel(-535699386)),
            new lcu(StringTable.GetLabel(-535699338)),
            new lcu(StringTable.GetLabel(-535699345)),
            null,
            new lcu(StringTable.GetLabel(-535698533)),
            null,
            new lcu(StringTable.GetLabel(-535698552)),
            new lcu(StringTable.GetLabel(-535698504)),
            new lcu(StringTable.GetLabel(-535698519)),
            null,
            new lcu(StringTable.GetLabel(-535698467)),
            new lcu(StringTable.GetLabel(-535698496)),
            new lcu(StringTable.GetLabel(-535698433)),
            new lcu(StringTable.GetLabel(-535698464)),
            new lcu(StringTable.GetLabel(-535698658)),
            new ErrorCodeFunction(),
            new lcu(StringTable.GetLabel(-535698686)),
            new lcu(StringTable.GetLabel(-535698639)),
            new lcu(StringTable.GetLabel(-535698653)),
            new lcu(StringTable.GetLabel(-535698603)),
            new lcu(StringTable.GetLabel(-535698618)),
            new lcu(StringTable.GetLabel(-535698570)),
            new lcu(StringTable.GetLabel(-535698585)),
            ArrayFunctionBase.adje,
            new lcu(StringTable.GetLabel(-535698807)),
            new lcu(StringTable.GetLabel(-535698760)),
            new lcu(StringTable.GetLabel(-535698762)),
            new lcu(StringTable.GetLabel(-535698780)),
            new lcu(StringTable.GetLabel(-535698732)),
            new lcu(StringTable.GetLabel(-535698750)),
            FormulaFunction.Handler26,
            new lcu(StringTable.GetLabel(-535698689)),
            new lcu(StringTable.GetLabel(-535698720)),
            new liu(),
            new lcu(StringTable.GetLabel(-535698928)),
            new lcu(StringTable.GetLabel(-535698944)),
            new lcu(StringTable.GetLabel(-535698884)),
            new lcu(StringTable.GetLabel(-535698889)),
            new lcu(StringTable.GetLabel(-535698908)),
            FormulaFunction.bebd,
            new lcu(StringTable.GetLabel(-535698860)),
            new lcu(StringTable.GetLabel(-535698876)),
            FormulaFunction.bebb,
            new lcu(StringTable.GetLabel(-535698829)),
            new lcu(StringTable.GetLabel(-535698843)),
            new lcu(StringTable.GetLabel(-535698025)),
            new lcu(StringTable.GetLabel(-535698044)),
            new lcu(StringTable.GetLabel(-535697993)),
            new lcu(StringTable.GetLabel(-535698010)),
            new lcu(StringTable.GetLabel(-535697962)),
            new lcu(StringTable.GetLabel(-535697980)),
            new lcu(StringTable.GetLabel(-535697933)),
            new td(),
            new lcu(StringTable.GetLabel(-535697947)),
            FormulaFunction.bebl,
            new lcu(StringTable.GetLabel(-535698158)),
            new lcu(StringTable.GetLabel(-535698162)),
            new aqr(),
            new SquareDifferenceProvider(),
            new MagnitudeFunctionProvider(),
            new lcu(StringTable.GetLabel(-535698116)),
            new lcu(StringTable.GetLabel(-535698134)),
            new lcu(StringTable.GetLabel(-535698137)),
            new lcu(StringTable.GetLabel(-535698093)),
            new lcu(StringTable.GetLabel(-535698110)),
            new fam(),
            new lcu(StringTable.GetLabel(-535698050)),
            new lcu(StringTable.GetLabel(-535698068)),
            new lcu(StringTable.GetLabel(-535698074)),
            new hr(),
            new lcu(StringTable.GetLabel(-535698286)),
            new lcu(StringTable.GetLabel(-535698290)),
            ArrayFunctionBase.adjg,
            new lcu(StringTable.GetLabel(-535698247)),
            new lcu(StringTable.GetLabel(-535698249)),
            ArrayFunctionBase.adjp,
            new lcu(StringTable.GetLabel(-535698267)),
            new lcu(StringTable.GetLabel(-535698224)),
            new lcu(StringTable.GetLabel(-535698229)),
            ArrayFunctionBase.adjh,
            ArrayFunctionBase.adjm,
            new lcu(StringTable.GetLabel(-535698233)),
            ArrayFunctionBase.adjs,
            new lcu(StringTable.GetLabel(-535698186)),
            new ModeFunction(),
            new lcu(StringTable.GetLabel(-535698408)),
            new lcu(StringTable.GetLabel(-535698409)),
            null,
            new lcu(StringTable.GetLabel(-535698430)),
            new lcu(StringTable.GetLabel(-535698379)),
            FunctionBase3.ExactFunction,
            FormulaFunction.Handler29,
            new lcu(StringTable.GetLabel(-535698396)),
            new lcu(StringTable.GetLabel(-535698345)),
            new lcu(StringTable.GetLabel(-535698309)),
            new lcu(StringTable.GetLabel(-535698321)),
            FormulaFunction.beay,
            FormulaFunction.bear,
            new ExpressionFunction(),
            new RangeSumFunction(),
            new PairMinimum(),
            new ValueCalculator(),
            new lcu(StringTable.GetLabel(-535697518)),
            new lcu(StringTable.GetLabel(-535697532)),
            new lcu(StringTable.GetLabel(-535697494)),
            new lcu(StringTable.GetLabel(-535697498)),
            new lcu(StringTable.GetLabel(-535697452)),
            new lcu(StringTable.GetLabel(-535697467)),
            new dzq(),
            new lcu(StringTable.GetLabel(-535697432)),
            new lcu(StringTable.GetLabel(-535697639)),
            new lcu(StringTable.GetLabel(-535697654)),
            new lcu(StringTable.GetLabel(-535697608)),
            new LastArgumentFunction(),
            new lcu(StringTable.GetLabel(-535697621)),
            new lcu(StringTable.GetLabel(-535697574)),
            new bnx(),
            new ArrayStatistic(),
            new lcu(StringTable.GetLabel(-535697591)),
            new lcu(StringTable.GetLabel(-535697593)),
            new lcu(StringTable.GetLabel(-535697549)),
            new lcu(StringTable.GetLabel(-535697568))
        };
    }

    /// <summary>
    /// Replaces the placeholder for a named kind. The name is resolved through
    /// IdentifierTable.cgem, and the header's GetKind value selects the slot. Only an lcu slot can
    /// be replaced. A second registration for the same name therefore throws, because the first one
    /// left a non-lcu handler in the slot. A null slot throws too, since null is not lcu. A null
    /// handler argument is stored as given, after which GetHandler throws NotImplementedException
    /// for that kind.
    /// </summary>
    public static void RegisterHandler(string name, CalcFunctionBase handler)
    {
        // A null header means the name did not resolve to any kind.
        SectionHeader header = IdentifierTable.cgem(name);

        if (header == null)
        {
            // ffy.bafa only chooses which of the two messages is thrown: one places the name
            // before its label, the other after.
            if (ffy.bafa(name))
            {
                throw new System.ArgumentException(name + StringTable.GetLabel(-535697765));
            }

            throw new System.ArgumentException(StringTable.GetLabel(-535697900) + name);
        }

        // For example, a name whose header reports kind 40 lands on an lcu slot and is replaced. A
        // name reporting kind 0 hits CountFunction and throws below.
        int index = header.GetKind();

        if (Handlers[index] is lcu)
        {
            // This changes the shared array for all callers. It also moves the name from
            // GetPlaceholderNames to GetImplementedNames.
            Handlers[index] = handler;
        }
        else
        {
            throw new System.ArgumentException(StringTable.GetLabel(-535701595) + name + StringTable.GetLabel(-535701565));
        }
    }

    /// <summary>
    /// Lists, in kind order, the names of slots holding real handlers, skipping null slots and lcu
    /// placeholders. It then appends one fixed label. Handlers added by RegisterHandler appear
    /// here, because their slots no longer hold lcu.
    /// </summary>
    public static System.Collections.ObjectModel.ReadOnlyCollection<string> GetImplementedNames()
    {
        System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();

        for (int index = 0; index < Handlers.Length; index++)
        {
            CalcFunctionBase handler = Handlers[index];
            // The header is fetched for every index, including null and placeholder slots, before
            // the check below decides whether its name is used.
            SectionHeader header = IdentifierTable.cgeh(index);

            if (handler != null && !(handler is lcu))
            {
                names.Add(header.GetName());
            }
        }

        // Appended after the loop, so this label is always the last entry, whatever the loop
        // collected.
        names.Add(StringTable.GetLabel(-535697859));
        return names.AsReadOnly();
    }

    /// <summary>
    /// Lists, in kind order, the names of slots that still hold lcu placeholders. A slot's name can
    /// land in at most one of this list and GetImplementedNames' list.
    /// </summary>
    public static System.Collections.ObjectModel.ReadOnlyCollection<string> GetPlaceholderNames()
    {
        System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();

        for (int index = 0; index < Handlers.Length; index++)
        {
            CalcFunctionBase handler = Handlers[index];

            // The null test is already covered by the is check, which is false for null.
            if (handler != null && handler is lcu)
            {
                // Unlike GetImplementedNames, this fetches the header only for matching slots.
                SectionHeader header = IdentifierTable.cgeh(index);
                names.Add(header.GetName());
            }
        }

        // Drops the fixed label that GetImplementedNames appends. List.Remove takes out only its
        // first occurrence and does nothing when the label is absent.
        names.Remove(StringTable.GetLabel(-535697859));
        return names.AsReadOnly();
    }

    sealed class ReservedMarker
    {
    }

    /// <summary>
    /// Each subclass implements this; none of the static registry members call it.
    /// </summary>
    public abstract jro Execute(jro[] arguments, int position, short flags);
}
