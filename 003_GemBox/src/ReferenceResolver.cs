/*
 * Resolves a CertificateRef into a CollectionBundle by walking up to its parent through the parent
 * key, and down into the items of any encoded payload it finds. Data is fetched only from HTTP
 * locations. Results are cached per location, per key, per reference and per finished resolution.
 * A reference whose two keys are equal ends the walk and needs no fetching. ehp exceptions pass
 * through unchanged, and any other failure counts as nothing found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
internal sealed class ReferenceResolver
{
	private readonly struct ResolutionEntry
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly EncodedPayload assembly;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly BinaryPayload module;

		internal ResolutionEntry(EncodedPayload a, BinaryPayload b)
		{
			assembly = a;
			module = b;
		}

		public EncodedPayload GetAssembly()
		{
			return assembly;
		}

		public BinaryPayload GetModule()
		{
			return module;
		}
	}

	/// <summary>
	/// Maps a key to the reference seen with it. It is filled from the references FindParent
	/// downloads and from each reference GetResolution finishes.
	/// </summary>
	private readonly Dictionary<NodeKey, CertificateRef> referencesByKey = new Dictionary<NodeKey, CertificateRef>();

	/// <summary>
	/// Null results are cached too, so a failed or non-HTTP location is not tried again.
	/// </summary>
	private readonly Dictionary<string, CertificateRef[]> referencesByLocation = new Dictionary<string, CertificateRef[]>(StringComparer.OrdinalIgnoreCase);

	private readonly Dictionary<string, BinaryPayload> payloadsByLocation = new Dictionary<string, BinaryPayload>(StringComparer.OrdinalIgnoreCase);

	private readonly Dictionary<CertificateRef, ResolutionEntry> entries = new Dictionary<CertificateRef, ResolutionEntry>();

	private readonly Dictionary<CertificateRef, CollectionBundle> resolutions = new Dictionary<CertificateRef, CollectionBundle>();

	private readonly iwa downloader = ifk.bsyq;

	private readonly hbu client = fqc.bcpj;

	private readonly FileBytesProviderBase bytesProvider = FileBytesProvider.caio;

	private CertificateRef[] FindReferences(string a)
	{
		if (!referencesByLocation.TryGetValue(a, out var value))
		{
			try
			{
				if (HttpClientHelper.IsHttpUrl(a))
				{
					cmf[] array = iay.brsp.__n19b16021fb1727a033119b68(downloader.__n941cddd4f4370da11215780d(a));
					value = new CertificateRef[array.Length];
					for (int i = 0; i < value.Length; i++)
					{
						value[i] = new CertificateRef(array[i]);
					}
				}
			}
			catch (ehp)
			{
				// An ehp exception leaves the location uncached, so a later call tries it again.
				throw;
			}
			catch
			{
				value = null;
			}
			referencesByLocation.Add(a, value);
		}
		return value;
	}

	private CertificateRef FindParent(CertificateRef a)
	{
		NodeKey parentKey = a.caoe().aibl();
		if (!referencesByKey.TryGetValue(parentKey, out var value))
		{
			string[] array = a.caoj();
			// Locations are tried in order, and every reference found is passed to
			// StringHelper.cuxu under its own key. The search stops after the first location that
			// produced a match; if that location holds several matches, the last one wins.
			for (int i = 0; i < array.Length; i++)
			{
				CertificateRef[] array2 = FindReferences(array[i]);
				if (array2 != null)
				{
					for (int j = 0; j < array2.Length; j++)
					{
						CertificateRef reference = array2[j];
						NodeKey referenceKey = reference.caoe().aibk();
						StringHelper.cuxu(referencesByKey, referenceKey, reference);
						if (referenceKey.Equals(parentKey))
						{
							value = reference;
						}
					}
				}
				if (value != null)
				{
					break;
				}
			}
		}
		return value;
	}

	private BinaryPayload LoadPayload(string a)
	{
		if (!payloadsByLocation.TryGetValue(a, out var value))
		{
			try
			{
				if (HttpClientHelper.IsHttpUrl(a))
				{
					value = new BinaryPayload(bytesProvider.GetBytes(a));
				}
			}
			catch (ehp)
			{
				throw;
			}
			catch
			{
				value = null;
			}
			payloadsByLocation.Add(a, value);
		}
		return value;
	}

	private BinaryPayload LoadPayload(CertificateRef a)
	{
		// Returns the payload from the first location in caoi that yields one.
		string[] array = a.caoi();
		for (int i = 0; i < array.Length; i++)
		{
			BinaryPayload payload = LoadPayload(array[i]);
			if (payload != null)
			{
				return payload;
			}
		}
		return null;
	}

	private EncodedPayload LoadEncodedPayload(CertificateRef a)
	{
		// No encoded payload is attempted without a parent. Each caok location is tried in turn,
		// the first one whose package check passes is returned, and ordinary failures move on to
		// the next location.
		CertificateRef parent = FindParent(a);
		if (parent == null)
		{
			return null;
		}
		string[] array = a.caok();
		foreach (string text in array)
		{
			try
			{
				if (HttpClientHelper.IsHttpUrl(text))
				{
					EncodedPayload encoded = new EncodedPayload(iay.brsp.__n3ec2ad450d2dd0b1d2c293af(client, text, a, parent, StringTable.GetLabel(-535710706)));
					if (encoded.GetPackage().__na0cec93f10f28ed285046cd7())
					{
						return encoded;
					}
				}
			}
			catch (ehp)
			{
				throw;
			}
			catch
			{
			}
		}
		return null;
	}

	private ResolutionEntry GetEntry(CertificateRef a, bool b)
	{
		if (!entries.TryGetValue(a, out var value))
		{
			// A reference with equal keys gets an empty entry. Otherwise b picks which kind is
			// tried first: true tries a binary payload and then an encoded one, false the reverse.
			// The entry is cached even when both are null.
			if (a.caoe().aibk().Equals(a.caoe().aibl()))
			{
				value = new ResolutionEntry(null, null);
				entries.Add(a, value);
			}
			else if (b)
			{
				BinaryPayload payload = LoadPayload(a);
				if (payload != null)
				{
					value = new ResolutionEntry(null, payload);
					entries.Add(a, value);
				}
				else
				{
					value = new ResolutionEntry(LoadEncodedPayload(a), null);
					entries.Add(a, value);
				}
			}
			else
			{
				EncodedPayload encoded = LoadEncodedPayload(a);
				if (encoded != null)
				{
					value = new ResolutionEntry(encoded, null);
					entries.Add(a, value);
				}
				else
				{
					value = new ResolutionEntry(null, LoadPayload(a));
					entries.Add(a, value);
				}
			}
		}
		return value;
	}

	public CollectionBundle GetResolution(CertificateRef a)
	{
		if (!resolutions.TryGetValue(a, out var value))
		{
			NodeKey key = a.caoe().aibk();
			if (key.Equals(a.caoe().aibl()))
			{
				// A reference whose keys are equal resolves to a bundle that holds only itself.
				resolutions.Add(a, value = new CollectionBundle(new CertificateRef[1] { a }, null, null));
			}
			else
			{
				HashSet<CertificateRef> hashSet = new HashSet<CertificateRef>();
				HashSet<BinaryPayload> hashSet2 = new HashSet<BinaryPayload>();
				List<EncodedPayload> list = new List<EncodedPayload>();
				Collect(a, hashSet, hashSet2, list, preferBinary: false);
				resolutions.Add(a, value = new CollectionBundle(hashSet, hashSet2, list));
			}
			StringHelper.cuxu(referencesByKey, key, a);
		}
		return value;
	}

	private void Collect(CertificateRef a, HashSet<CertificateRef> b, HashSet<BinaryPayload> c, List<EncodedPayload> d, bool preferBinary)
	{
		// A null here comes from FindParent finding nothing, and it simply ends that branch.
		if (a == null)
		{
			return;
		}
		if (a.caoe().aibk().Equals(a.caoe().aibl()))
		{
			b.Add(a);
			return;
		}
		// Add returns false for a reference already visited, which stops cycles and repeats.
		if (b.Add(a))
		{
			// Parents are collected first. For C with parent P and root R, the list gets P's
			// encoded payload before C's, and R adds only itself.
			Collect(FindParent(a), b, c, d, preferBinary: false);
			ResolutionEntry entry = GetEntry(a, preferBinary);
			if (entry.GetAssembly() != null)
			{
				d.Add(entry.GetAssembly());
				CertificateRef[] array = entry.GetAssembly().GetItems();
				foreach (CertificateRef child in array)
				{
					// Children of an encoded payload are collected with preferBinary true, except
					// those for which caom is set.
					if (!child.caom())
					{
						Collect(child, b, c, d, preferBinary: true);
					}
				}
			}
			if (entry.GetModule() != null)
			{
				c.Add(entry.GetModule());
			}
		}
	}
}
