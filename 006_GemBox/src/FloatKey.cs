/// <summary>
/// Wraps a FloatBox&lt;float&gt; as a key whose equality and hash code come from the wrapped box,
/// with three shared presets built from FloatPresets.
/// </summary>
internal readonly struct FloatKey
{
	private readonly FloatBox<float> value;

	public FloatKey(FloatBox<float> value) => this.value = value;

	/// <summary>
	/// Runs once, before the presets are first read, so every use sees the same instances.
	/// </summary>
	static FloatKey()
	{
		PresetA = new FloatKey(FloatPresets.qec());
		PresetB = new FloatKey(FloatPresets.qed());
		PresetC = new FloatKey(FloatPresets.qee());
	}

	public static readonly FloatKey PresetA;

	public static readonly FloatKey PresetB;

	public static readonly FloatKey PresetC;

	public FloatBox<float> GetValue() => this.value;

	public static bool operator ==(FloatKey left, FloatKey right) => left.Equals(right);

	public static bool operator !=(FloatKey left, FloatKey right) => !(left == right);

	public override bool Equals(object obj) {
		if (obj is FloatKey) {
			var other = (FloatKey)obj;
			return Equals(other);
		}
		// Null and objects of any other type give false.
		return false;
	}

	public bool Equals(FloatKey other) => GetValue().Equals(other.GetValue());

	public override int GetHashCode() => GetValue().GetHashCode();

}
