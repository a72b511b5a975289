internal sealed partial class CompositeKey : EquatableBase<CompositeKey>
{
	#region Constructors

	public CompositeKey()
	{
	}

	#endregion

	#region Methods

	public override bool Equals(CompositeKey other)
	{
		// Passes only if EqualsCore passes, the eleventh and thirteenth fields are the same
		// instance, and the fifteenth and sixteenth are the same reference or equal by Equals; a
		// null fifteenth or sixteenth here matches only null.
		if (this.EqualsCore(other) &&
			ReferenceEquals(this._eleventh, other._eleventh) &&
			ReferenceEquals(this._thirteenth, other._thirteenth) &&
			(ReferenceEquals(this._fifteenth, other._fifteenth) || this._fifteenth != null && this._fifteenth.Equals(other._fifteenth)) &&
			(ReferenceEquals(this._sixteenth, other._sixteenth) || this._sixteenth != null && this._sixteenth.Equals(other._sixteenth)))
		{
			// Even with all fields matching, keys from different owners stay unequal.
			return ReferenceEquals(this.GetOwner(), other.GetOwner());
		}

		return false;
	}

	/// <summary>
	/// Mixes all sixteen fields, using 0 for null ones; the owner is left out, so keys differing
	/// only by owner share a hash yet compare unequal.
	/// </summary>
	public override int GetHashCode()
		=> HashCombiner.Combine(new int[]
		{
			this._first.GetHashCode(),
			this._fourth.GetHashCode(),
			this._second.GetHashCode(),
			this._seventh.GetHashCode(),
			this._tenth?.GetHashCode() ?? 0,
			this._eighth?.GetHashCode() ?? 0,
			this._third.GetHashCode(),
			this._eleventh?.GetHashCode() ?? 0,
			this._fifth.GetHashCode(),
			this._twelfth.GetHashCode(),
			this._ninth?.GetHashCode() ?? 0,
			this._sixth.GetHashCode(),
			this._thirteenth?.GetHashCode() ?? 0,
			this._fourteenth.GetHashCode(),
			this._fifteenth?.GetHashCode() ?? 0,
			this._sixteenth?.GetHashCode() ?? 0
		});

	#endregion
}
