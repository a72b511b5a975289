/*
 * Groups CachedTypeface candidates under names and turns each group into a resolved result.
 * ResolutionSlots keeps one typeface per slot index, given by akbl(). Offer keeps the better
 * candidate for each slot, and MergeFrom fills only empty slots. Resolve fills the gaps by
 * deriving typefaces from the filled ones and builds a Resolution. EntryGroup keeps its candidates
 * in a list sorted by FaceProperties, then Build adds the typefaces made by akdg and akdh and
 * produces a Binding. The two comparers sort groups by size, largest first, and break ties with
 * GroupKey.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GemBox.Drawing;

internal sealed partial class CandidateGroupSet : ICollection<FontFace>, IEnumerable<FontFace>, IEnumerable
{
	/// <summary>
	/// Although the struct is readonly, slots is an array reference, so every copy of a
	/// ResolutionSlots value shares the same array and sees changes made through Offer, MergeFrom
	/// and Resolve.
	/// </summary>
	private readonly struct ResolutionSlots
	{
		internal ResolutionSlots(string name, CachedTypeface typeface)
		{
			this.name = name;
			// Exactly four slots; akbl() must map to 0–3 or the indexing throws.
			this.slots = new CachedTypeface[4];
			this.slots[(int)typeface.akbl()] = typeface;
		}

		/// <summary>
		/// Returns the shared akbi() of the filled slots, or null when two filled slots disagree or
		/// when no slot is filled.
		/// </summary>
		public Resolution GetCommonOwner()
		{
			Resolution resolution = null;
			for (int i = 0; i < this.slots.Length; i++)
			{
				CachedTypeface typeface = this.slots[i];
				if (typeface != null)
				{
					if (resolution == null)
					{
						resolution = typeface.akbi();
					}
					else if (typeface.akbi() != resolution)
					{
						resolution = null;
						break;
					}
				}
			}
			return resolution;
		}

		private int CountFilled()
		{
			int num = 0;
			for (int i = 0; i < this.slots.Length; i++)
			{
				if (this.slots[i] != null)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// A candidate replaces the slot's current typeface when its hxs() is lower, when both
		/// hxs() are 0 and it is Italic against an Oblique current, or when hxs() ties and abqt
		/// prefers its key part. Example: current hxs 2, new hxs 1, so the new one replaces it.
		/// Offering the same instance again does nothing.
		/// </summary>
		public void Offer(CachedTypeface typeface)
		{
			int num = (int)typeface.akbl();
			CachedTypeface current = this.slots[num];
			if (current != null)
			{
				if (typeface == current)
				{
					return;
				}
				if (typeface.akbe().hxs() < current.akbe().hxs())
				{
					this.slots[num] = typeface;
					return;
				}
				// If the Italic-over-Oblique test fails, control falls through to the equal-hxs
				// check below.
				if (typeface.akbe().hxs() == 0)
				{
					if (current.akbe().hxs() == 0 && current.__n0618377ecea7c97cc278e372().abqh() == FontStyles.Oblique && typeface.__n0618377ecea7c97cc278e372().abqh() == FontStyles.Italic)
					{
						this.slots[num] = typeface;
						return;
					}
				}
				if (typeface.akbe().hxs() == current.akbe().hxs())
				{
					FaceProperties.KeyPart keyPart = typeface.__n0618377ecea7c97cc278e372().abql();
					if (keyPart.abqt(current.__n0618377ecea7c97cc278e372().abql(), FaceProperties.abqn(typeface.akbl()).abql()))
					{
						this.slots[num] = typeface;
						return;
					}
				}
			}
			else
			{
				this.slots[num] = typeface;
			}
		}

		/// <summary>
		/// Only empty slots are filled; a typeface already present is kept even if the other one
		/// would have won in Offer.
		/// </summary>
		public void MergeFrom(CandidateGroupSet.ResolutionSlots other)
		{
			CachedTypeface[] array = other.slots;
			for (int i = 0; i < array.Length; i++)
			{
				CachedTypeface typeface = array[i];
				if (typeface != null && this.slots[i] == null)
				{
					this.slots[i] = typeface;
				}
			}
		}

		public Resolution Resolve()
		{
			// Slots with an akbi() are replaced by akde() copies that carry over akbf() through
			// akbh, so Resolve changes the shared array.
			for (int i = 0; i < this.slots.Length; i++)
			{
				CachedTypeface typeface = this.slots[i];
				if (typeface?.akbi() != null)
				{
					CachedTypeface copy = typeface.akde();
					copy.akbh(typeface.akbf());
					this.slots[i] = copy;
				}
			}
			// The ref locals alias array elements, so assigning to them writes directly into
			// slots.
			ref CachedTypeface regular = ref this.slots[0];
			ref CachedTypeface second = ref this.slots[1];
			ref CachedTypeface third = ref this.slots[2];
			ref CachedTypeface fourth = ref this.slots[3];
			// With slot 0 present, slot 1 is made by akdi and slot 2 by akdj. Slot 3 comes from
			// slot 1 via akdj when slot 1's hxs() is 0, otherwise from slot 2 via akdi.
			if (regular != null)
			{
				if (second == null)
				{
					second = CachedTypeface.akdi(regular);
				}
				if (third == null)
				{
					third = CachedTypeface.akdj(regular);
				}
				if (fourth == null)
				{
					fourth = ((second.akbe().hxs() == 0) ? CachedTypeface.akdj(second) : CachedTypeface.akdi(third));
				}
			}
			else if (second != null && second.akbe().hxs() == 0)
			{
				regular = second;
				if (third == null)
				{
					third = (fourth ?? CachedTypeface.akdj(second));
				}
				if (fourth == null)
				{
					fourth = third;
				}
			}
			else if (third != null && third.akbe().hxs() == 0)
			{
				regular = third;
				if (second == null)
				{
					second = (fourth ?? CachedTypeface.akdi(third));
				}
				if (fourth == null)
				{
					fourth = second;
				}
			}
			else if (fourth != null && fourth.akbe().hxs() == 0)
			{
				regular = fourth;
				if (second == null)
				{
					second = fourth;
				}
				if (third == null)
				{
					third = fourth;
				}
			}
			return new Resolution(this.name, this.slots);
		}

		public int CompareFilledCount(CandidateGroupSet.ResolutionSlots other)
		{
			// A positive result when other has more filled slots gives a descending order by fill
			// count.
			return other.CountFilled() - this.CountFilled();
		}

		public override string ToString()
		{
			return string.Format(null, StringResources.GetString(1104275751), new object[]
			{
				this.CountFilled(),
				this.name
			});
		}

		private readonly string name;

		private readonly CachedTypeface[] slots;
	}

	private sealed class EntryOrderComparer
	{
		private EntryOrderComparer()
		{
		}

		/// <summary>
		/// Larger groups come first, and equal sizes are ordered by GroupKey.
		/// </summary>
		public int Compare(KeyValuePair<CandidateGroupSet.GroupKey, CandidateGroupSet.EntryGroup> a, KeyValuePair<CandidateGroupSet.GroupKey, CandidateGroupSet.EntryGroup> b)
		{
			int num = a.Value.CompareTo(b.Value);
			if (num == 0)
			{
				return a.Key.CompareTo(b.Key);
			}
			return num;
		}

		public static CandidateGroupSet.EntryOrderComparer Instance { get; } = new CandidateGroupSet.EntryOrderComparer();
	}

	private sealed class SlotCountComparer
	{
		private SlotCountComparer()
		{
		}

		public int Compare(KeyValuePair<CandidateGroupSet.GroupKey, CandidateGroupSet.ResolutionSlots> a, KeyValuePair<CandidateGroupSet.GroupKey, CandidateGroupSet.ResolutionSlots> b)
		{
			int num = a.Value.CompareFilledCount(b.Value);
			if (num == 0)
			{
				return a.Key.CompareTo(b.Key);
			}
			return num;
		}

		public static CandidateGroupSet.SlotCountComparer Instance { get; } = new CandidateGroupSet.SlotCountComparer();
	}

	private readonly struct EntryGroup
	{
		internal EntryGroup(string name, CachedTypeface typeface)
		{
			this.name = name;
			this.candidates = new List<CachedTypeface>(4)
			{
				typeface
			};
		}

		/// <summary>
		/// Null when the first candidate has no binding or when any candidate's akbf() differs from
		/// it.
		/// </summary>
		public Binding GetCommonBinding()
		{
			Binding binding = this.candidates[0].akbf();
			if (binding == null)
			{
				return null;
			}
			for (int i = 1; i < this.candidates.Count; i++)
			{
				if (this.candidates[i].akbf() != binding)
				{
					return null;
				}
			}
			return binding;
		}

		public int GetMinimumRank()
		{
			int num = this.candidates[0].akaq;
			for (int i = 1; i < this.candidates.Count; i++)
			{
				int rank = this.candidates[i].akaq;
				if (rank < num)
				{
					num = rank;
				}
			}
			return num;
		}

		/// <summary>
		/// The list stays sorted by FaceProperties. On a match, the existing entry is replaced only
		/// if akdf prefers the new one. Otherwise the new one is inserted at the position the
		/// search returns.
		/// </summary>
		public void AddCandidate(CachedTypeface typeface)
		{
			int num;
			if (ListExtensions.BinarySearch<CachedTypeface, FaceProperties>(this.candidates, typeface.__n0618377ecea7c97cc278e372(), out num))
			{
				if (typeface.akdf(this.candidates[num]))
				{
					this.candidates[num] = typeface;
					return;
				}
			}
			else
			{
				this.candidates.Insert(num, typeface);
			}
		}

		/// <summary>
		/// Candidates that match an existing key are skipped, so this group's entries win.
		/// </summary>
		public void MergeGroup(CandidateGroupSet.EntryGroup other)
		{
			List<CachedTypeface> list = other.candidates;
			for (int i = 0; i < list.Count; i++)
			{
				CachedTypeface typeface = list[i];
				int num;
				if (!ListExtensions.BinarySearch<CachedTypeface, FaceProperties>(this.candidates, typeface.__n0618377ecea7c97cc278e372(), out num))
				{
					this.candidates.Insert(num, typeface);
				}
			}
		}

		/// <summary>
		/// tmp is scratch space that is cleared before each use. akdh sees the list after the akdg
		/// results have been added.
		/// </summary>
		public Binding Build(Uri uri, int num, List<CachedTypeface> tmp)
		{
			for (int i = 0; i < this.candidates.Count; i++)
			{
				CachedTypeface typeface = this.candidates[i];
				if (typeface.akbf() != null)
				{
					this.candidates[i] = typeface.akde();
				}
			}
			tmp.Clear();
			CachedTypeface.akdg(this.candidates, tmp);
			this.InsertAll(tmp);
			tmp.Clear();
			CachedTypeface.akdh(this.candidates, tmp);
			this.InsertAll(tmp);
			return new Binding(FontKey.acgf(uri, this.name), num, this.candidates);
		}

		/// <summary>
		/// Descending by candidate count, which EntryOrderComparer relies on.
		/// </summary>
		public int CompareTo(CandidateGroupSet.EntryGroup other)
		{
			return other.candidates.Count - this.candidates.Count;
		}

		public override string ToString()
		{
			return string.Format(null, StringResources.GetString(1104275751), new object[]
			{
				this.candidates.Count,
				this.name
			});
		}

		/// <summary>
		/// Inserts even when an equal key is found, so entries with equal FaceProperties can end up
		/// next to each other.
		/// </summary>
		private void InsertAll(List<CachedTypeface> list)
		{
			foreach (CachedTypeface typeface in list)
			{
				int num;
				ListExtensions.BinarySearch<CachedTypeface, FaceProperties>(this.candidates, typeface.__n0618377ecea7c97cc278e372(), out num);
				this.candidates.Insert(num, typeface);
			}
		}

		private readonly string name;

		private readonly List<CachedTypeface> candidates;
	}
}
