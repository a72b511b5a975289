/*
 * Parses a colour specification box after the ObjectHeader base has placed the stream. The
 * constructor calls ReadBody once. ReadBody fills method, colorSpace and, in the profiled case,
 * iccProfile. The getters and ToString only report those fields, so they reflect whatever ReadBody
 * settled on.
 */
using System;
using System.Text;

internal sealed class ColorSpecBox : ObjectHeader
{
	private PngReaderJp2.ColourSpecMethod method;
	private PngReaderJp2.ColourSpace colorSpace;
	private byte[] iccProfile;
	public ColorSpecBox(IByteStream a, int b) : base(a, b)
	{
		ReadBody();
	}
	/// <summary>
	/// DefaultMessageCode is a static on the shared base. This static constructor sets it before
	/// the first ColorSpecBox is created, and any other type that assigns it overwrites the same
	/// field.
	/// </summary>
	static ColorSpecBox()
	{
		ObjectHeader.DefaultMessageCode = 1668246642;
	}
	public PngReaderJp2.ColourSpecMethod GetMethod()
	{
		return method;
	}
	public PngReaderJp2.ColourSpace GetColorSpace()
	{
		return colorSpace;
	}
	public string GetColorSpaceText()
	{
		return colorSpace.ToString();
	}
	public string GetMethodText()
	{
		return method.ToString();
	}
	public byte[] GetIccProfile()
	{
		return iccProfile;
	}
	private void ReadBody()
	{
		var array = new byte[256];
		// The 11 bytes at beyn go into the buffer. The code then reads the method byte at index 0
		// and an integer at index 3 from it.
		beyk.SetPosition(beyn);
		beyk.Write(array, 0, 11);
		switch (array[0])
		{
			case 1:
			{
				method = PngReaderJp2.ColourSpecMethod.ENUMERATED;
				// In the enumerated method, the integer at offset 3 picks the colour space. Only
				// 16, 17, 18 and 20 map to a known space and return at once.
				var num = BinaryRecordBase.alaa(array, 3);
				switch (num)
				{
					case 16:
						colorSpace = PngReaderJp2.ColourSpace.sRGB;
						return;
					case 17:
						colorSpace = PngReaderJp2.ColourSpace.GreyScale;
						return;
					case 18:
						colorSpace = PngReaderJp2.ColourSpace.sYCC;
						return;
					case 20:
						colorSpace = PngReaderJp2.ColourSpace.esRGB;
						return;
					// Every listed but unsupported code reports a message at level 2 through the
					// service locator and then leaves the switch. Control falls through to set
					// colorSpace to Unknown, so parsing does not stop.
					case 3:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898386735));
						break;
					case 4:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898386787));
						break;
					case 9:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898386903));
						break;
					case 11:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898383883));
						break;
					case 12:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898383938));
						break;
					case 13:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898384058));
						break;
					case 14:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898384114));
						break;
					case 15:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898384164));
						break;
					case 19:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898384283));
						break;
					case 21:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898384333));
						break;
					case 22:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898383361));
						break;
					case 23:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898383475));
						break;
					case 24:
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898383581));
						break;
					default:
						// A code with no case of its own is reported with its number in the
						// message, then treated like the listed codes.
						ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898383639) + num + ResourceStrings.ResolveString(1898383661));
						break;
				}
				colorSpace = PngReaderJp2.ColourSpace.Unknown;
				break;
			}
			case 2:
			{
				method = PngReaderJp2.ColourSpecMethod.ICC_PROFILED;
				// In the ICC method, the same integer at offset 3 is the profile length. The
				// stream is moved back to beyn + 3, and that many bytes are read from there into
				// iccProfile. For any other method the field stays null.
				int num2 = BinaryRecordBase.alaa(array, 3);
				iccProfile = new byte[num2];
				beyk.SetPosition(beyn + 3);
				beyk.Write(iccProfile, 0, num2);
				break;
			}
			default:
				// A method byte other than 1 or 2 is a hard error. The exception text carries the
				// byte and the ToString output, which at that point shows the fields not yet set.
				throw new CustomDataException(ResourceStrings.ResolveString(1898383688) + array[0].ToString() + ResourceStrings.ResolveString(1898383721) + this.ToString());
		}
	}
	public override string ToString()
	{
		var stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898383773));
		stringBuilder.Append(ResourceStrings.ResolveString(1898383747)).Append(Convert.ToString(method)).Append(ResourceStrings.ResolveString(1898437567));
		stringBuilder.Append(ResourceStrings.ResolveString(1898383794)).Append(Convert.ToString(colorSpace)).Append(']');
		return stringBuilder.ToString();
	}
}
