/// <summary>
/// Holds case-insensitive named string properties for one MarkupNode, each tagged with
/// ConfigContext flags. Lookups walk up a chain of parent sets taken from the node's ancestors and
/// then fall back to a static defaults table. Reads through the indexer or the enumerators pass the
/// stored text through ResolveValue, which substitutes embedded references to other properties and
/// memoizes the results per raw string. Writes go through SetValue, where an Important entry can be
/// replaced only by another Important one; SetInitial and SetInherited are wrappers that take the
/// value from defaults or from the parent. Several accessors let an attribute on the node take
/// precedence over a property.
/// </summary>
internal sealed class PropertySet2 : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>, System.Collections.IEnumerable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.Dictionary<string, System.Tuple<string, ConfigContext>> values;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PropertySet2 parent;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly MarkupNode node;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.Dictionary<string, string> resolvedCache = new System.Collections.Generic.Dictionary<string, string>();
	internal PropertySet2(MarkupNode node)
	{
		values = new System.Collections.Generic.Dictionary<string, System.Tuple<string, ConfigContext>>(System.StringComparer.OrdinalIgnoreCase);
		this.node = node;
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly System.Collections.Generic.HashSet<string> inheritedKeys = new System.Collections.Generic.HashSet<string>
	{
		StringTable.bvwc(-1060920111)
	};
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly System.Collections.ObjectModel.ReadOnlyDictionary<string, string> defaults = new System.Collections.ObjectModel.ReadOnlyDictionary<string, string>(new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
	{
		{
			StringTable.bvwc(-1060914814),
			StringTable.bvwc(-1060859428)
		},
		{
			StringTable.bvwc(-1060914706),
			StringTable.bvwc(-1060859428)
		},
		{
			StringTable.bvwc(-1060914696),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060914743),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060914749),
			StringTable.bvwc(-1060914733)
		},
		{
			StringTable.bvwc(-1060920411),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060920429),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060920708),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060920331),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060920397),
			StringTable.bvwc(-1060862849)
		},
		{
			StringTable.bvwc(-1060920809),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060920353),
			StringTable.bvwc(-1060920831)
		},
		{
			StringTable.bvwc(-1060920763),
			StringTable.bvwc(-1060914939)
		},
		{
			StringTable.bvwc(-1060914920),
			StringTable.bvwc(-1060862025)
		},
		{
			StringTable.bvwc(-1060914846),
			StringTable.bvwc(-1060914829)
		},
		{
			StringTable.bvwc(-1060919898),
			StringTable.bvwc(-1060920120)
		},
		{
			StringTable.bvwc(-1060914556),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060920232),
			StringTable.bvwc(-1060920189)
		},
		{
			StringTable.bvwc(-1060920111),
			StringTable.bvwc(-1060888009)
		},
		{
			StringTable.bvwc(-1060905437),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060920208),
			StringTable.bvwc(-1060920084)
		},
		{
			StringTable.bvwc(-1060920264),
			StringTable.bvwc(-1060641299)
		},
		{
			StringTable.bvwc(-1060920216),
			StringTable.bvwc(-1060920488)
		},
		{
			StringTable.bvwc(-1060920318),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060914456),
			StringTable.bvwc(-1060914435)
		},
		{
			StringTable.bvwc(-1060914481),
			StringTable.bvwc(-1060914435)
		},
		{
			StringTable.bvwc(-1060919814),
			string.Empty
		},
		{
			StringTable.bvwc(-1060919992),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060919953),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060919656),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060919750),
			StringTable.bvwc(-1060894543)
		},
		{
			StringTable.bvwc(-1060914469),
			StringTable.bvwc(-1060914655)
		},
		{
			StringTable.bvwc(-1060914640),
			string.Empty
		},
		{
			StringTable.bvwc(-1060914685),
			StringTable.bvwc(-1060914578)
		},
		{
			StringTable.bvwc(-1060919708),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060919730),
			StringTable.bvwc(-1060859428)
		},
		{
			StringTable.bvwc(-1060919728),
			StringTable.bvwc(-1060914610)
		},
		{
			StringTable.bvwc(-1060919367),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060919421),
			StringTable.bvwc(-1060862849)
		},
		{
			StringTable.bvwc(-1060914623),
			StringTable.bvwc(-1060914435)
		},
		{
			StringTable.bvwc(-1060919844),
			string.Empty
		},
		{
			StringTable.bvwc(-1060919582),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060919780),
			StringTable.bvwc(-1060894543)
		},
		{
			StringTable.bvwc(-1060914605),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060914241),
			StringTable.bvwc(-1060914435)
		},
		{
			StringTable.bvwc(-1060919919),
			string.Empty
		},
		{
			StringTable.bvwc(-1060919625),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060919599),
			StringTable.bvwc(-1060894543)
		},
		{
			StringTable.bvwc(-1060914294),
			StringTable.bvwc(-1060914281)
		},
		{
			StringTable.bvwc(-1060914199),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060914188),
			StringTable.bvwc(-1060914435)
		},
		{
			StringTable.bvwc(-1060919926),
			string.Empty
		},
		{
			StringTable.bvwc(-1060920028),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060920055),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060919640),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060919606),
			StringTable.bvwc(-1060894543)
		},
		{
			StringTable.bvwc(-1060914235),
			StringTable.bvwc(-1060894543)
		},
		{
			StringTable.bvwc(-1060920468),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060914224),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060914399),
			StringTable.bvwc(-1060920066)
		},
		{
			StringTable.bvwc(-1060914382),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060914404),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060914321),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060914310),
			StringTable.bvwc(-1060920550)
		},
		{
			StringTable.bvwc(-1060906479),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060881380),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060880939),
			StringTable.bvwc(-1060882157)
		},
		{
			StringTable.bvwc(-1060919537),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060914363),
			StringTable.bvwc(-1060914345)
		},
		{
			StringTable.bvwc(-1060914011),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060913994),
			StringTable.bvwc(-1060914435)
		},
		{
			StringTable.bvwc(-1060919340),
			string.Empty
		},
		{
			StringTable.bvwc(-1060919348),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060919324),
			StringTable.bvwc(-1060894543)
		},
		{
			StringTable.bvwc(-1060914048),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060919492),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060721573),
			StringTable.bvwc(-1060894543)
		},
		{
			StringTable.bvwc(-1060905462),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060914030),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060913926),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060884044),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060884380),
			StringTable.bvwc(-1060913978)
		},
		{
			StringTable.bvwc(-1060880512),
			StringTable.bvwc(-1060880490)
		},
		{
			StringTable.bvwc(-1060913960),
			StringTable.bvwc(-1060881893)
		},
		{
			StringTable.bvwc(-1060862160),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060914134),
			StringTable.bvwc(-1060914115)
		},
		{
			StringTable.bvwc(-1060915046),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060914965),
			StringTable.bvwc(-1060919526)
		},
		{
			StringTable.bvwc(-1060914164),
			StringTable.bvwc(-1060914148)
		},
		{
			StringTable.bvwc(-1060915016),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060915064),
			StringTable.bvwc(-1060862849)
		},
		{
			StringTable.bvwc(-1060914960),
			StringTable.bvwc(-1060919464)
		},
		{
			StringTable.bvwc(-1060914067),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060880537),
			StringTable.bvwc(-1060914079)
		},
		{
			StringTable.bvwc(-1060878709),
			StringTable.bvwc(-1060913740)
		},
		{
			StringTable.bvwc(-1060880431),
			StringTable.bvwc(-1060894543)
		},
		{
			StringTable.bvwc(-1060884125),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060880625),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060878609),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060878634),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060913684),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060913678),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060913702),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060913864),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060913891),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060913824),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060878600),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060913852),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060720992),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060913490),
			StringTable.bvwc(-1060913484)
		},
		{
			StringTable.bvwc(-1060920569),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060884283),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060915182),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060913531),
			StringTable.bvwc(-1060913514)
		},
		{
			StringTable.bvwc(-1060913410),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060913467),
			StringTable.bvwc(-1060913617)
		},
		{
			StringTable.bvwc(-1060913603),
			StringTable.bvwc(-1060913653)
		},
		{
			StringTable.bvwc(-1060913634),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060913645),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060913537),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060913591),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060913580),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060913243),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060913226),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060913274),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060913257),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060913177),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060913162),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060913210),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060913195),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060913371),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060756391),
			StringTable.bvwc(-1060862849)
		},
		{
			StringTable.bvwc(-1060885062),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060913350),
			StringTable.bvwc(-1060913400)
		},
		{
			StringTable.bvwc(-1060913391),
			StringTable.bvwc(-1060913283)
		},
		{
			StringTable.bvwc(-1060913294),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060913313),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060917077),
			StringTable.bvwc(-1060894543)
		},
		{
			StringTable.bvwc(-1060858110),
			StringTable.bvwc(-1060862025)
		},
		{
			StringTable.bvwc(-1060917065),
			StringTable.bvwc(-1060862025)
		},
		{
			StringTable.bvwc(-1060917120),
			StringTable.bvwc(-1060862025)
		},
		{
			StringTable.bvwc(-1060917103),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060917017),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060917044),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060917025),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060917205),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060917195),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060917220),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060917148),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060917172),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060917154),
			StringTable.bvwc(-1060916825)
		},
		{
			StringTable.bvwc(-1060866097),
			StringTable.bvwc(-1060916811)
		},
		{
			StringTable.bvwc(-1060916854),
			StringTable.bvwc(-1060916833)
		},
		{
			StringTable.bvwc(-1060916747),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060921057),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060916790),
			StringTable.bvwc(-1060916775)
		},
		{
			StringTable.bvwc(-1060916783),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060916932),
			StringTable.bvwc(-1060741415)
		},
		{
			StringTable.bvwc(-1060916979),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060880607),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060916965),
			string.Empty
		},
		{
			StringTable.bvwc(-1060916865),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060916926),
			StringTable.bvwc(-1060870098)
		},
		{
			StringTable.bvwc(-1060916570),
			StringTable.bvwc(-1060742271)
		},
		{
			StringTable.bvwc(-1060916560),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060916605),
			StringTable.bvwc(-1060881380)
		},
		{
			StringTable.bvwc(-1060916497),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060880614),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060920550),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060741216),
			StringTable.bvwc(-1060655290)
		},
		{
			StringTable.bvwc(-1060916487),
			StringTable.bvwc(-1060916544)
		},
		{
			StringTable.bvwc(-1060916528),
			StringTable.bvwc(-1060869903)
		},
		{
			StringTable.bvwc(-1060862799),
			StringTable.bvwc(-1060916674)
		},
		{
			StringTable.bvwc(-1060916725),
			StringTable.bvwc(-1060916718)
		},
		{
			StringTable.bvwc(-1060916629),
			StringTable.bvwc(-1060916718)
		},
		{
			StringTable.bvwc(-1060916659),
			StringTable.bvwc(-1060914743)
		},
		{
			StringTable.bvwc(-1060916649),
			StringTable.bvwc(-1060914939)
		},
		{
			StringTable.bvwc(-1060884219),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060916304),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060916350),
			StringTable.bvwc(-1060880446)
		},
		{
			StringTable.bvwc(-1060880457),
			StringTable.bvwc(-1060862025)
		},
		{
			StringTable.bvwc(-1060917547),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060720980),
			StringTable.bvwc(-1060669550)
		},
		{
			StringTable.bvwc(-1060916241),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060884208),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060916232),
			StringTable.bvwc(-1060920673)
		},
		{
			StringTable.bvwc(-1060916280),
			StringTable.bvwc(-1060669550)
		}
	});
	public MarkupNode GetProvider() => node;
	internal PropertySet2 GetParent()
	{
		// Only a successful lookup is cached; when the node has no MarkupNode parent the field
		// stays null and the lookup repeats on every call.
		if (parent == null)
		{
			MarkupNode parentNode = GetProvider().bwaq() as MarkupNode;
			if (parentNode != null)
			{
				// The parent set is the one held by the parent node, so the chain mirrors the node
				// tree.
				parent = parentNode.GetStyle();
			}
		}
		return parent;
	}
	[System.Runtime.CompilerServices.IndexerName(("Item"))]
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public string this[string name]
	{
		get
		{
			// Climbs from this set and returns the first declaration found, resolved in the set
			// that declares it so its references see that set's chain.
			for (PropertySet2 current = this; current != null; current = current.GetParent())
			{
				if (current.values.TryGetValue(name, out var value))
				{
					return current.ResolveValue(name, value.Item1);
				}
				// When TokenParser.IsAllowedName rejects the name for the current set, the climb
				// stops and ancestors are not consulted; only defaults remain.
				if (!TokenParser.IsAllowedName(name, current))
				{
					break;
				}
			}
			if (defaults.TryGetValue(name, out var value2))
			{
				// An empty default for a name that contains the given key text is replaced by that
				// key's own default, so such names share one fallback.
				if (value2.Length <= 0 && name.IndexOf(StringTable.bvwc(-1060880939), System.StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return defaults[StringTable.bvwc(-1060880939)];
				}
				return value2;
			}
			// Names absent from both the chain and defaults yield an empty string rather than
			// null.
			return string.Empty;
		}
	}
	/// <summary>
	/// Non-generic enumeration delegates to the generic GetEnumerator, so it also yields only local
	/// entries.
	/// </summary>
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
	/// <summary>
	/// Unlike the indexer, this search ignores IsAllowedName and climbs the whole chain; it also
	/// reports which set holds the declaration so ResolveValue can continue resolving there.
	/// </summary>
	private bool TryFindDeclared(string name, out System.Tuple<string, ConfigContext> val, out PropertySet2 search)
	{
		PropertySet2 current = this;
		do
		{
			if (current.values.TryGetValue(name, out val))
			{
				search = current;
				return true;
			}
		}
		while ((current = current.GetParent()) != null);
		search = null;
		return false;
	}
	/// <summary>
	/// Looks only at this set, never at parents, and returns the raw tuple without resolution.
	/// </summary>
	internal bool TryGetDeclared(string name, out System.Tuple<string, ConfigContext> val)
	{
		return values.TryGetValue(name, out val);
	}
	/// <summary>
	/// Supplies the value used when a stored or referenced value is empty or missing. Names not
	/// containing the key text get an empty string. The key itself and one other name read defaults
	/// directly, and any other matching name defers to the indexer for the key, which may find a
	/// declared value in the chain.
	/// </summary>
	private string GetFallbackValue(string name)
	{
		if (name.IndexOf(StringTable.bvwc(-1060880939), System.StringComparison.OrdinalIgnoreCase) < 0)
		{
			return string.Empty;
		}
		if (name.Equals(StringTable.bvwc(-1060880939), System.StringComparison.OrdinalIgnoreCase))
		{
			return defaults[StringTable.bvwc(-1060880939)];
		}
		if (name.Equals(StringTable.bvwc(-1060920111), System.StringComparison.OrdinalIgnoreCase))
		{
			return defaults[StringTable.bvwc(-1060920111)];
		}
		return this[StringTable.bvwc(-1060880939)];
	}
	private string ResolveValue(string name, string original)
	{
		// An empty stored value is treated as unset and replaced by the fallback for this property
		// name.
		if (original.Length == 0)
		{
			return GetFallbackValue(name);
		}
		int startIndex = 0;
		string text = original;
		string value;
		// The cache is checked before scanning; its key is the raw text alone, so two names with
		// the same raw text share one result.
		if (resolvedCache.TryGetValue(text, out var value2))
		{
			return value2;
		}
		// Each occurrence of the marker text starts a candidate reference.
		// TokenParser.ReadPairGroup parses from that position, moves index past the group, and
		// outputs the referenced name plus a value that is kept if the name is not declared.
		while ((startIndex = original.IndexOf(StringTable.bvwc(-1060916258), startIndex, System.StringComparison.Ordinal)) >= 0)
		{
			int index = startIndex;
			if (!TokenParser.ReadPairGroup(original, ref index, out var name2, out value))
			{
				// When parsing fails, the text is left unchanged and the search moves four
				// characters ahead to look for the next marker.
				startIndex += 4;
				continue;
			}
			if (TryFindDeclared(name2, out var val, out var search))
			{
				// The referenced text is resolved recursively in the declaring set, but fallbacks
				// still use the outer property name.
				value = search.ResolveValue(name, val.Item1);
			}
			if (value == null)
			{
				value = GetFallbackValue(name);
			}
			// If the reference spans the whole string, its value is returned directly, bypassing
			// the cache and any further scanning.
			if (index - startIndex == original.Length)
			{
				return value;
			}
			// The reference is spliced out and its value inserted. For a group at positions 3
			// through 10, index ends at 11, so eight characters are removed and the value goes in
			// at 3. The scan resumes at the same startIndex, so inserted text is scanned for
			// markers too.
			original = original.Remove(startIndex, index - startIndex).Insert(startIndex, value);
		}
		// Only fully scanned results are memoized, under the untouched raw text saved in text.
		resolvedCache[text] = original;
		return original;
	}
	/// <summary>
	/// Being an iterator, nothing runs until enumerated. It yields this set's own entries,
	/// resolved, then the ancestors' entries recursively. A parent key already declared here is
	/// skipped, so each key appears once and the nearest declaration wins.
	/// </summary>
	internal System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> GetInheritedEntries()
	{
		foreach (System.Collections.Generic.KeyValuePair<string, System.Tuple<string, ConfigContext>> item in values)
		{
			yield return new System.Collections.Generic.KeyValuePair<string, string>(item.Key, ResolveValue(item.Key, item.Value.Item1));
		}
		if (GetParent() == null)
		{
			yield break;
		}
		System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> enumerable = GetParent().GetInheritedEntries();
		// For nodes with either of these two names, only keys listed in inheritedKeys are taken
		// from the parent chain.
		if (GetProvider().GetName() == StringTable.bvwc(-1060920903) || GetProvider().GetName() == StringTable.bvwc(-1060874609))
		{
			enumerable = System.Linq.Enumerable.Where(enumerable, (System.Collections.Generic.KeyValuePair<string, string> p) => inheritedKeys.Contains(p.Key));
		}
		foreach (System.Collections.Generic.KeyValuePair<string, string> item2 in enumerable)
		{
			// ContainsKey is case-insensitive, matching the comparer of values.
			if (!values.ContainsKey(item2.Key))
			{
				yield return item2;
			}
		}
	}
	public void SetValue(string name, string newVal, ConfigContext priorityf)
	{
		// A null value falls back to the name's default; indexing defaults throws
		// KeyNotFoundException for a name with no default.
		if (newVal == null || (newVal.Length == 0 && StringTable.bvwc(-1060880939).Equals(newVal, System.StringComparison.OrdinalIgnoreCase)))
		{
			newVal = defaults[name];
		}
		// Stores the value unless the existing entry is Important and the new flags are not.
		// Existing Important with new flags lacking Important keeps the old entry; new Important
		// flags, or any existing entry without Important, get overwritten.
		if (!values.TryGetValue(name, out var value) || (value.Item2 & ConfigContext.Important) == 0 || (priorityf & ConfigContext.Important) != 0)
		{
			values[name] = new System.Tuple<string, ConfigContext>(newVal, priorityf);
		}
	}
	/// <summary>
	/// Applies each pair through SetValue with the same flags, so within one call a later pair for
	/// a name always replaces an earlier one.
	/// </summary>
	public void SetValues(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> properties, ConfigContext priorityf)
	{
		foreach (System.Collections.Generic.KeyValuePair<string, string> property in properties)
		{
			SetValue(property.Key, property.Value, priorityf);
		}
	}
	/// <summary>
	/// Names without a default are ignored rather than stored.
	/// </summary>
	public void SetInitial(string name, ConfigContext priorityf)
	{
		if (defaults.TryGetValue(name, out var value))
		{
			SetValue(name, value, priorityf);
		}
	}
	public void SetInitial(System.Collections.Generic.IEnumerable<string> names, ConfigContext priorityf)
	{
		foreach (string item in names)
		{
			SetInitial(item, priorityf);
		}
	}
	/// <summary>
	/// Copies the parent's indexer result, so the stored text is already resolved and may come from
	/// the parent's chain or defaults; with no parent this behaves like SetInitial.
	/// </summary>
	public void SetInherited(string name, ConfigContext priorityf)
	{
		if (GetParent() != null)
		{
			SetValue(name, GetParent()[name], priorityf);
		}
		else
		{
			SetInitial(name, priorityf);
		}
	}
	public void SetInherited(System.Collections.Generic.IEnumerable<string> names, ConfigContext priorityf)
	{
		foreach (string item in names)
		{
			SetInherited(item, priorityf);
		}
	}
	/// <summary>
	/// Removes only local declarations; the parent link and resolvedCache are left as they are.
	/// </summary>
	public void Clear()
	{
		values.Clear();
	}
	public bool ContainsLocal(string name)
	{
		return values.ContainsKey(name);
	}
	/// <summary>
	/// Uses the same climb and IsAllowedName cut-off as the indexer but ignores defaults, so a name
	/// found only in defaults reports false.
	/// </summary>
	public bool Contains(string name)
	{
		for (PropertySet2 current = this; current != null; current = current.GetParent())
		{
			if (current.ContainsLocal(name))
			{
				return true;
			}
			if (!TokenParser.IsAllowedName(name, current))
			{
				return false;
			}
		}
		return false;
	}
	/// <summary>
	/// An attribute on the node counts as present regardless of properties; otherwise this reports
	/// whether baseName is declared in the chain.
	/// </summary>
	public bool Contains(string name, string baseName)
	{
		if (!GetProvider().HasAttribute(name))
		{
			return Contains(baseName);
		}
		return true;
	}
	/// <summary>
	/// Reports whether the nearest reachable declaration carries the Default flag; an undeclared or
	/// rejected name counts as default and returns true.
	/// </summary>
	public bool HasDefaultFlag(string name)
	{
		for (PropertySet2 current = this; current != null; current = current.GetParent())
		{
			if (current.values.TryGetValue(name, out var value))
			{
				return (value.Item2 & ConfigContext.Default) != 0;
			}
			if (!TokenParser.IsAllowedName(name, current))
			{
				return true;
			}
		}
		return true;
	}
	/// <summary>
	/// The node's attribute wins when baseName is not declared locally or carries the Default flag.
	/// Otherwise, a name that IsAllowedName rejects and that is not local gives an empty string;
	/// anything else goes through the indexer, including parents and defaults.
	/// </summary>
	public string GetCascadedValue(string name, string baseName)
	{
		if (GetProvider().HasAttribute(name) && (!ContainsLocal(baseName) || HasDefaultFlag(baseName)))
		{
			return GetProvider().RequireAttribute(name);
		}
		if (!TokenParser.IsAllowedName(baseName, this) && !ContainsLocal(baseName))
		{
			return string.Empty;
		}
		return this[baseName];
	}
	/// <summary>
	/// Uses the same attribute rule as GetCascadedValue, but without the chain: only a local,
	/// non-default declaration is returned.
	/// </summary>
	public string GetPreferredValue(string name, string baseName)
	{
		if (GetProvider().HasAttribute(name) && (!ContainsLocal(baseName) || HasDefaultFlag(baseName)))
		{
			return GetProvider().RequireAttribute(name);
		}
		return GetLocalValue(baseName);
	}
	/// <summary>
	/// Mirrors GetPreferredValue: true when the attribute exists or a local non-default declaration
	/// does.
	/// </summary>
	public bool HasPreferredValue(string name, string baseName)
	{
		if (!GetProvider().HasAttribute(name))
		{
			return HasLocalValue(baseName);
		}
		return true;
	}
	/// <summary>
	/// Because the name is local, HasDefaultFlag stops at this set and checks its own flags; the
	/// indexer then returns this set's resolved value.
	/// </summary>
	public string GetLocalValue(string name)
	{
		if (ContainsLocal(name) && !HasDefaultFlag(name))
		{
			return this[name];
		}
		return string.Empty;
	}
	public bool HasLocalValue(string name)
	{
		if (ContainsLocal(name))
		{
			return !HasDefaultFlag(name);
		}
		return false;
	}
	/// <summary>
	/// Reads only local flags; a name not declared here throws KeyNotFoundException.
	/// </summary>
	public ConfigContext GetFlags(string name)
	{
		return values[name].Item2;
	}
	/// <summary>
	/// Enumerates local entries only, each resolved; GetInheritedEntries is the variant that
	/// includes ancestors.
	/// </summary>
	public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, string>> GetEnumerator()
	{
		foreach (System.Collections.Generic.KeyValuePair<string, System.Tuple<string, ConfigContext>> item in values)
		{
			yield return new System.Collections.Generic.KeyValuePair<string, string>(item.Key, ResolveValue(item.Key, item.Value.Item1));
		}
	}
	/// <summary>
	/// Copies local declarations into a set for another node, sharing the immutable tuples. The
	/// clone points at this set's parent rather than looking up elem's parent, and its cache starts
	/// empty.
	/// </summary>
	public PropertySet2 CloneFor(MarkupNode elem)
	{
		PropertySet2 clone = new PropertySet2(elem);
		foreach (System.Collections.Generic.KeyValuePair<string, System.Tuple<string, ConfigContext>> item in values)
		{
			clone.values.Add(item.Key, item.Value);
		}
		clone.parent = GetParent();
		return clone;
	}
}
