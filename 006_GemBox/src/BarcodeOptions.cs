/// <summary>
/// Plain holder of barcode drawing settings: each get/set pair stores and returns its value with no
/// validation or clamping, so range and null checks belong to whoever reads these values.
/// </summary>
internal sealed class BarcodeOptions : BarcodeOptionsBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarcodeOptions"/> class.
	/// </summary>
	public BarcodeOptions()
	{
		// Scale starts at 100 while magnification and border keep their default of zero, so
		// callers that never set them get those zero values.
		btkn = 100.0;
		// Default foreground is opaque black and background opaque white, both with alpha 255.
		btkp = new ColorArgb(255, 0, 0, 0);
		btkq = new ColorArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
	}

	/// <summary>
	/// Gets encoded data.
	/// </summary>
	public string Caption()
	{
		return btkk;
	}

	/// <summary>
	/// Sets encoded data.
	/// </summary>
	public void Caption(string a)
	{
		btkk = a;
	}

	/// <summary>
	/// Gets barcode type.
	/// </summary>
	public BarcodeFormat Symbology()
	{
		return btkl;
	}

	/// <summary>
	/// Sets barcode type.
	/// </summary>
	public void Symbology(BarcodeFormat a)
	{
		btkl = a;
	}

	/// <summary>
	/// Gets barcode magnification.
	/// </summary>
	public double Magnification()
	{
		return btkm;
	}

	/// <summary>
	/// Sets barcode magnification.
	/// </summary>
	public void Magnification(double a)
	{
		btkm = a;
	}

	/// <summary>
	/// Gets barcode scale.
	/// </summary>
	public double Scale()
	{
		return btkn;
	}

	/// <summary>
	/// Sets barcode scale.
	/// </summary>
	public void Scale(double a)
	{
		btkn = a;
	}

	/// <summary>
	/// Gets barcode border.
	/// </summary>
	public int Border()
	{
		return btko;
	}

	/// <summary>
	/// Sets barcode border.
	/// </summary>
	public void Border(int a)
	{
		btko = a;
	}

	/// <summary>
	/// Gets barcode foreground color.
	/// </summary>
	public ColorArgb ForeColor()
	{
		return btkp;
	}

	/// <summary>
	/// Sets barcode foreground color.
	/// </summary>
	public void ForeColor(ColorArgb a)
	{
		btkp = a;
	}

	/// <summary>
	/// Gets barcode background color.
	/// </summary>
	public ColorArgb BackColor()
	{
		return btkq;
	}

	/// <summary>
	/// Sets barcode background color.
	/// </summary>
	public void BackColor(ColorArgb a)
	{
		btkq = a;
	}

	/// <summary>
	/// Gets value indicating whether the barcode is inverted.
	/// </summary>
	public bool Invert()
	{
		return btkr;
	}

	/// <summary>
	/// Sets value indicating whether the barcode is inverted.
	/// </summary>
	public void Invert(bool a)
	{
		btkr = a;
	}

	/// <summary>
	/// Gets value indicating whether the barcode is smoothed.
	/// </summary>
	public bool Smooth()
	{
		return btks;
	}

	/// <summary>
	/// Sets value indicating whether the barcode is smoothed.
	/// </summary>
	public void Smooth(bool a)
	{
		btks = a;
	}

	/// <summary>
	/// Creates a renderer for the current barcode type.
	/// </summary>
	/// <returns>A renderer for the current <see cref="BarcodeOptions"/> instance.</returns>
	public override IRenderer CreateRenderer()
	{
		// Every symbology other than QR, including any value added to BarcodeFormat later, falls
		// through to the linear renderer, so a new two-dimensional format needs its own branch
		// here.
		if (Symbology() != BarcodeFormat.QR)
		{
			return new LinearRenderer(this);
		}
		return new QrCodeRenderer(this);
	}
}
