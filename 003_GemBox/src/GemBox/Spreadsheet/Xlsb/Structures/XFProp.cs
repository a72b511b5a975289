/*
 * Reads and writes one formatting property: a 16-bit type code, a 16-bit total size that counts
 * these 4 header bytes, then a value. The value's shape is chosen by a switch on the type code.
 * Codes in the first group are sized integers, and others are a byte, ushort, uint, short,
 * length-prefixed string, color, gradient, gradient stop or border. Unknown codes keep raw bytes.
 * Serialize mirrors the same switch, so every code must map to the same value type in both
 * switches. XFPropBorder is a color followed by a 16-bit style.
 */
using System;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region XFProp

	/// <summary>
	/// Specifies an XF property and its property value.
	/// </summary>
	internal class XFProp : Structure
	{
		#region Properties

		/// <summary>
		/// The XF property type of the property.
		/// </summary>
		public ushort Type { get; set; }

		/// <summary>
		/// The value of the property whose form MUST correspond to the XF property type.
		/// </summary>
		public object Property
		{
			get;
			set;
		}

		#endregion

		#region Constructors

		public XFProp(BReader reader)
		{
			this.Type = reader.ReadUInt16();
			// Subtracts the 4 header bytes to get the value size. A stored size of 6, for example,
			// leaves 2 bytes.
			int cbProp = (int)reader.ReadUInt16() - 4;
			this.Property = CreateProperty(reader, this.Type, cbProp);
		}

		public XFProp()
		{
		}

		#endregion

		#region Method

		/// <summary>
		/// Only the sized-integer group and the raw-bytes default use size. The other branches read
		/// a fixed shape whatever the size says.
		/// </summary>
		private static object CreateProperty(BReader reader, ushort type, int size)
		{
			switch (type)
			{
				case 0x0000:
				case 0x000F:
				case 0x0010:
				case 0x0013:
				case 0x0019:
				case 0x001A:
				case 0x001B:
				case 0x0025:
					{
						// Widens 1, 2, 3 or 4 bytes to a boxed int. For example, size 2 reads a
						// signed 16-bit value.
						switch (size)
						{
							case 0x00000001:
								return (int)reader.ReadByte();
							case 0x00000002:
								return (int)reader.ReadInt16();
							case 0x00000003:
								return reader.ReadInt24();
							case 0x00000004:
								return reader.ReadInt32();
							// Any other size returns 0 without consuming input.
							default:
								return 0;
						};
					}
				case 0x0001:
				case 0x0002:
				case 0x0005:
					{
						XFPropColor xfpProp;
						xfpProp = new XFPropColor(reader);
						return xfpProp;
					}
				case 0x0003:
					{
						XFPropGradient xfpProp;
						xfpProp = new XFPropGradient(reader);
						return xfpProp;
					}
				case 0x0004:
					{
						XFPropGradientStop xfpProp;
						xfpProp = new XFPropGradientStop(reader);
						return xfpProp;
					}
				case 0x0006:
				case 0x0007:
				case 0x0008:
				case 0x0009:
				case 0x000A:
				case 0x000B:
				case 0x000C:
					{
						XFPropBorder xfpProp;
						xfpProp = new XFPropBorder(reader);
						return xfpProp;
					}
				case 0x000D:
				case 0x000E:
				case 0x0011:
				case 0x0014:
				case 0x0015:
				case 0x0016:
				case 0x0017:
				case 0x001C:
				case 0x001D:
				case 0x001E:
				case 0x001F:
				case 0x0020:
				case 0x0021:
				case 0x0022:
				case 0x0023:
				case 0x002B:
				case 0x002C:
					{
						// Returned boxed as byte. SerializeProperty unboxes it with a byte cast,
						// which throws if a caller stores another numeric type.
						return reader.ReadByte();
					}
				case 0x0012:
				case 0x0029:
					{
						return reader.ReadUInt16();
					}
				case 0x0018:
					{
						return reader.ReadLPWideString();
					}
				case 0x0024:
					{
						return reader.ReadUInt32();
					}
				case 0x0026:
					{
						return reader.ReadLPWideString();
					}
				case 0x002A:
					{
						return reader.ReadInt16();
					}
				default:
					{
						// Unknown types keep their bytes verbatim, and the default branch of
						// SerializeProperty writes them back unchanged.
						return reader.ReadBytes(size);
					}

			};
		}

		public override void Serialize(BWriter writer)
		{
			writer.Write(this.Type);

			// The value is written to a separate buffer first, so that its length is known before
			// the size field that precedes it.
			byte[] bytes = BWriter.Write(this.SerializeProperty);
			// Adds back the 4 header bytes. A one-byte value, for example, gets a size of 5.
			writer.Write((ushort)(bytes.Length + 4));
			writer.Write(bytes);
		}

		private void SerializeProperty(BWriter writer)
		{
			switch (this.Type)
			{
				case 0x0000:
				case 0x000F:
				case 0x0010:
				case 0x0013:
				case 0x0019:
				case 0x001A:
				case 0x001B:
				case 0x0025:
					{
						// Convert.ToInt32 accepts any boxed numeric type, but it always writes 4
						// bytes, whatever width was read.
						writer.Write(Convert.ToInt32(this.Property));
						break;
					}
				case 0x0001:
				case 0x0002:
				case 0x0005:
					{
						((XFPropColor)this.Property).Serialize(writer);
						break;
					}
				case 0x0003:
					{
						((XFPropGradient)this.Property).Serialize(writer);
						break;
					}
				case 0x0004:
					{
						((XFPropGradientStop)this.Property).Serialize(writer);
						break;
					}
				case 0x0006:
				case 0x0007:
				case 0x0008:
				case 0x0009:
				case 0x000A:
				case 0x000B:
				case 0x000C:
					{
						((XFPropBorder)this.Property).Serialize(writer);
						break;
					}
				case 0x000D:
				case 0x000E:
				case 0x0011:
				case 0x0014:
				case 0x0015:
				case 0x0016:
				case 0x0017:
				case 0x001C:
				case 0x001D:
				case 0x001E:
				case 0x001F:
				case 0x0020:
				case 0x0021:
				case 0x0022:
				case 0x0023:
				case 0x002B:
				case 0x002C:
					{
						// Unboxing requires the stored object to be exactly a byte. The same
						// exact-type rule holds for the ushort, uint and short cases below.
						writer.Write((byte)this.Property);
						break;
					}
				case 0x0012:
				case 0x0029:
					{
						writer.Write((ushort)this.Property);
						break;
					}
				case 0x0018:
					{
						writer.WriteLPWideString((string)this.Property);
						break;
					}
				case 0x0024:
					{
						writer.Write((uint)this.Property);
						break;
					}
				case 0x0026:
					{
						writer.WriteLPWideString((string)this.Property);
						break;
					}
				case 0x002A:
					{
						writer.Write((short)this.Property);
						break;
					}
				default:
					{
						writer.Write((byte[])this.Property);
						break;
					}
			};
		}

		#endregion
	}

	#endregion

	#region XFPropBorder

	/// <summary>
	/// Specifies border properties for one or more sides of a cell border in a border-formatting operation.
	/// </summary>
	internal class XFPropBorder : Structure
	{
		#region Properties

		/// <summary>
		/// Color of the border.
		/// </summary>
		public XFPropColor Color { get; set; }

		/// <summary>
		/// Style of the border.
		/// </summary>
		public ushort BorderStyle { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="XFPropBorder"/> class by reading bytes from a binary reader.
		/// </summary>
		public XFPropBorder(BReader reader)
		{
			// The color comes first and the 16-bit style second; Serialize keeps this order.
			this.Color = new XFPropColor(reader);
			this.BorderStyle = reader.ReadUInt16();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XFPropBorder"/> class.
		/// </summary>
		public XFPropBorder()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			this.Color.Serialize(writer);
			writer.Write(this.BorderStyle);
		}

		#endregion
	}

	#endregion
}
