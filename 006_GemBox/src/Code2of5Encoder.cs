/// <summary>
/// Builds a pattern string for digit text when the name is requested. Encode calls Fail if
/// ValidatedText.IsValid rejects the text, then joins a start string, one patterns entry per digit
/// indexed by its numeric value, a check-digit pattern only for Standard2of5_Mod10, and an end
/// string. CalculateCheckDigit weights digits 3, 1, 3… from the right and returns what lifts the
/// sum to a multiple of ten: for "12", 2×3 + 1×1 = 7, giving 3.
/// </summary>
internal sealed class Code2of5Encoder : ValidatedText, IBarcodeEncoder {
	private readonly BarcodeFormat2 format;

	private readonly string[] patterns = new string[10] {
		ResourceStrings.GetString(-1865232558),
		ResourceStrings.GetString(-1865232563),
		ResourceStrings.GetString(-1865232456),
		ResourceStrings.GetString(-1865232493),
		ResourceStrings.GetString(-1865232498),
		ResourceStrings.GetString(-1865232391),
		ResourceStrings.GetString(-1865232428),
		ResourceStrings.GetString(-1865232433),
		ResourceStrings.GetString(-1865232838),
		ResourceStrings.GetString(-1865232875),
	};

	public Code2of5Encoder(string text, BarcodeFormat2 format) {
		cewq = text;
		this.format = format;
	}

	private string Encode() {
		if (!ValidatedText.IsValid(cewq)) {
			Fail(ResourceStrings.GetString(-1865232896));
		}

		string text = ResourceStrings.GetString(-1865232800);
		for (int i = 0; i < cewq.Length; i++) {
			text += patterns[(int)char.GetNumericValue(cewq, i)];
		}

		text += ((format == BarcodeFormat2.Standard2of5_Mod10) ? patterns[CalculateCheckDigit()] : string.Empty);
		return text + ResourceStrings.GetString(-1865220120);
	}

	private int CalculateCheckDigit() {
		int num = 0;
		bool flag = true;
		for (int num2 = cewq.Length - 1; num2 >= 0; num2--) {
			num += (cewq[num2] - 48) * (flag ? 3 : 1);
			flag = !flag;
		}

		return (10 - num % 10) % 10;
	}

	protected override string BuildName() {
		return Encode();
	}
}
