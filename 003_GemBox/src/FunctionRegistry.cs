/*
 * Maps names to ContentFactory2 evaluators and links a group of evaluators to one registry.
 * Registration first validates names and evaluators. It then asks each evaluator's current
 * registry to prepare shared data and flags that registry. Finally it attaches every evaluator to
 * the new registry with a CellUpdater built over their common command sink. A flagged registry
 * refuses lookups, so after re-registration the evaluators' earlier registries, unless they had no
 * evaluators, stop serving GetFunction while the new one serves it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal sealed class FunctionRegistry
{
    /// <summary>
    /// Used only for Empty; with no evaluators CreateSharedData returns early, so Empty never gets
    /// flagged.
    /// </summary>
    private FunctionRegistry()
    {
        this.EvaluatorsByName = new Dictionary<string, ContentFactory2>();
        this.Evaluators = new ContentFactory2[0];
    }

    private FunctionRegistry(string[] sheetNames, ContentFactory2[] evaluators, int length) : this(FunctionRegistry.GetEvaluatorsByName(sheetNames, evaluators, length), evaluators)
    {
    }

    private FunctionRegistry(Dictionary<string, ContentFactory2> evaluatorsByName, ContentFactory2[] evaluators)
    {
        // Reverse map from evaluator to name, so one evaluator registered under two names is
        // rejected with both names in the message.
        Dictionary<ContentFactory2, string> dictionary = new Dictionary<ContentFactory2, string>(evaluators.Length);
        foreach (string text in evaluatorsByName.Keys)
        {
            ContentFactory2 key = evaluatorsByName[text];
            if (dictionary.ContainsKey(key))
            {
                throw new ArgumentException(StringTable.GetLabel(-535701770) + dictionary[key] + StringTable.GetLabel(-535701954) + text + StringTable.GetLabel(-535606213));
            }
            dictionary.Add(key, text);
        }
        // Old registries are prepared and flagged before Init attaches the evaluators here. Attach
        // sees this registry before its Evaluators and EvaluatorsByName fields are assigned, and
        // Loading is cleared so this one answers lookups.
        FunctionRegistry.CreateSharedData(evaluators);
        FunctionRegistry.Init(evaluators, this);
        this.Loading = false;
        this.Evaluators = evaluators;
        this.EvaluatorsByName = evaluatorsByName;
    }

    public static void Register(string[] sheetNames, ContentFactory2[] evaluators)
    {
        int num = sheetNames.Length;
        if (evaluators.Length != num)
        {
            throw new ArgumentException(StringTable.GetLabel(-535701972) + num.ToString() + StringTable.GetLabel(-535701937) + evaluators.Length.ToString());
        }
        if (num < 1)
        {
            throw new ArgumentException(StringTable.GetLabel(-535701917));
        }
        FunctionRegistry evaluator = new FunctionRegistry(sheetNames, evaluators, num);
        // Init runs a second time here after the constructor's own call, so each evaluator's
        // Attach is invoked again with a fresh CellUpdater.
        FunctionRegistry.Init(evaluators, evaluator);
    }

    public static void Register(Dictionary<string, ContentFactory2> evaluatorsByName)
    {
        if (evaluatorsByName.Count < 1)
        {
            throw new ArgumentException(StringTable.GetLabel(-535701917));
        }
        List<ContentFactory2> list = new List<ContentFactory2>(evaluatorsByName.Count);
        // Evaluator indices passed to Attach follow the dictionary's value enumeration order.
        list.AddRange(evaluatorsByName.Values);
        ContentFactory2[] evaluators = list.ToArray();
        new FunctionRegistry(evaluatorsByName, evaluators);
    }

    public static void RegisterEvaluators(Dictionary<string, CellValue> valuesByName)
    {
        Dictionary<string, ContentFactory2> dictionary = new Dictionary<string, ContentFactory2>(valuesByName.Count);
        foreach (string text in valuesByName.Keys)
        {
            CellValue value = valuesByName[text];
            // Every value must implement IWorkbookHost; the first that does not aborts
            // registration with its ToString text, or nothing for null, in the message.
            if (value is IWorkbookHost)
            {
                dictionary.Add(text, ((IWorkbookHost)value).GetWorkbookEvaluator());
            }
            else
            {
                string text2 = StringTable.GetLabel(-535701079);
                object obj = value;
                string text3;
                if (value == null)
                {
                    text3 = null;
                }
                else
                {
                    text3 = obj.ToString();
                }
                throw new ArgumentException(text2 + text3 + StringTable.GetLabel(-535701038));
            }
        }
        FunctionRegistry.Register(dictionary);
    }

    private static Dictionary<string, ContentFactory2> GetEvaluatorsByName(string[] sheetNames, ContentFactory2[] evaluators, int length)
    {
        // Capacity is one and a half times the count, e.g. 4 names reserve 6 slots.
        Dictionary<string, ContentFactory2> dictionary = new Dictionary<string, ContentFactory2>(length * 3 / 2);
        for (int i = 0; i < length; i++)
        {
            string text = sheetNames[i];
            ContentFactory2 value = evaluators[i];
            // Duplicate names are rejected rather than overwritten.
            if (dictionary.ContainsKey(text))
            {
                throw new ArgumentException(StringTable.GetLabel(-535701010) + text + StringTable.GetLabel(-535606213));
            }
            dictionary.Add(text, value);
        }
        return dictionary;
    }

    private static void Init(ContentFactory2[] evaluators, FunctionRegistry evaluator)
    {
        int num = evaluators.Length;
        // Both Register paths reject empty input, so evaluators[0] exists. All evaluators must
        // return the same sink instance, compared by reference, and one shared CellUpdater is then
        // built over it.
        IDrawingCommandSink sink = evaluators[0].GetCommandSink();
        for (int i = 0; i < num; i++)
        {
            if (sink != evaluators[i].GetCommandSink())
            {
                throw new Exception(StringTable.GetLabel(-535701234));
            }
        }
        CellUpdater formulaEvaluatorFactory = new CellUpdater(sink);
        for (int j = 0; j < num; j++)
        {
            // Each evaluator receives its position j in the array.
            evaluators[j].Attach(evaluator, formulaEvaluatorFactory, j);
        }
    }

    private static void CreateSharedData(ContentFactory2[] evaluators)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < evaluators.Length; i++)
        {
            // Collects each evaluator's current registry; a registry shared by several evaluators
            // appears once per evaluator and is prepared that many times. The cast requires each
            // to be a FunctionRegistry.
            arrayList.Add(evaluators[i].GetRegistry());
        }
        FunctionRegistry[] array = (FunctionRegistry[])arrayList.ToArray(typeof(FunctionRegistry));
        foreach (FunctionRegistry evaluator in array)
        {
            evaluator.CreateSharedData();
        }
    }

    private void CreateSharedData()
    {
        // A registry without evaluators is left unflagged, which keeps Empty usable.
        if (this.Evaluators.Length < 1)
        {
            return;
        }
        for (int i = 0; i < this.Evaluators.Length; i++)
        {
            this.Evaluators[i].PrepareSharedData();
        }
        // From here on GetFunction on this registry throws InvalidOperationException, since only a
        // constructor clears the flag.
        this.Loading = true;
    }

    public ContentFactory2 GetFunction(string sheetName)
    {
        if (this.Loading)
        {
            throw new InvalidOperationException(StringTable.GetLabel(-535701181));
        }
        ContentFactory2 result;
        if (this.EvaluatorsByName.ContainsKey(sheetName))
        {
            result = this.EvaluatorsByName[sheetName];
        }
        else
        {
            // The miss message names the sheet, then either a no-evaluators label or every
            // registered name in single quotes, separated by a label and closed with ')'.
            StringBuilder stringBuilder = new StringBuilder(256);
            stringBuilder.Append(StringTable.GetLabel(-535701348)).Append(sheetName).Append(StringTable.GetLabel(-535592585));
            if (this.Evaluators.Length < 1)
            {
                stringBuilder.Append(StringTable.GetLabel(-535701331));
            }
            else
            {
                stringBuilder.Append(StringTable.GetLabel(-535701250));
                IEnumerator<string> enumerator = this.EvaluatorsByName.Keys.GetEnumerator();
                int num = 0;
                while (enumerator.MoveNext())
                {
                    if (num++ > 0)
                    {
                        stringBuilder.Append(StringTable.GetLabel(-535621664));
                    }
                    stringBuilder.Append('\'').Append(enumerator.Current).Append('\'');
                }
                stringBuilder.Append(')');
            }
            throw new PackageException(stringBuilder.ToString());
        }
        return result;
    }

    public static readonly FunctionRegistry Empty = new FunctionRegistry();

    private Dictionary<string, ContentFactory2> EvaluatorsByName;

    private ContentFactory2[] Evaluators;

    private bool Loading;
}
