internal partial struct RangeValidator<T0> where T0 : etx<T0> {
	public RangeValidator(bzf registry, dzt<T0> first, dzt<T0> second) {
		ahmq = registry;
		ahmo = first;
		ahmp = second;
	}

	/// <summary>
	/// A null value stores nothing and returns false. Otherwise the value is stored under key and
	/// under each non-null extra key, so keys a, null and c store it under a and c.
	/// </summary>
	private bool TryRegister(string value, string key, string secondKey, string thirdKey) {
		if (value == null) {
			return false;
		}

		ahmq.acmz(key, value);
		if (secondKey != null) {
			ahmq.acmz(secondKey, value);
		}

		if (thirdKey != null) {
			ahmq.acmz(thirdKey, value);
		}

		return true;
	}
}
