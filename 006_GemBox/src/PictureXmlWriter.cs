/*
 * Writes one picture record as an XML shape element. WritePicture first resolves an image
 * reference, from the blip store through GetBlip or else from the picture name through the
 * container, and writes nothing unless that reference and a shape container both exist. It then
 * emits the shape type, then the shape element with its size style, option-derived attributes, a
 * reused image-data child and four border children. GetBlip maps a blip type to a container
 * resource and copies the image bytes into it.
 */
using External.Office.Doc;

internal sealed class PictureXmlWriter : XmlAttributeWriterBase, IWriter<PictureDescriptor>
{
	/// <summary>
	/// Supplies image resources to GetBlip and named parts to pictures that have no blip store
	/// entry.
	/// </summary>
	private readonly KeyedBase container;

	/// <summary>
	/// When true, each written shape gets one extra attribute with an empty value.
	/// </summary>
	private readonly bool writeGfxData;

	/// <summary>
	/// Built once and reused for every picture.
	/// </summary>
	private System.Xml.XmlElement imageDataElement;

	public PictureXmlWriter(System.Xml.XmlWriter xmlWriter, KeyedBase container, bool writeGfxData)
		: base(xmlWriter)
	{
		this.container = container;
		this.writeGfxData = writeGfxData;
		imageDataElement = document.CreateElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865409055), ResourceStrings.GetString(-1865403692));
	}

	public void WritePicture(PictureDescriptor picture)
	{
		string hyperlink = null;
		// A blip store entry wins over a picture name. When neither is present, the reference
		// stays null and nothing is written for this picture.
		if (picture.BlipStoreEntry != null)
		{
			BlipData l = GetBlip(picture.BlipStoreEntry);
			hyperlink = l?.cglk();
		}
		else if (picture.picName != null)
		{
			hyperlink = container.bszi(ResourceStrings.GetString(-1865388444), picture.picName).apwc();
		}
		if (picture.ShapeContainer != null)
		{
			if (hyperlink != null)
			{
				var shape = (External.Office.Drawing.Shape)picture.ShapeContainer.Children[0];
				var ae = picture.ShapeContainer.ExtractOptions();
				// Drops crop and reference attributes left on the shared element by the previous
				// picture.
				imageDataElement.RemoveAllAttributes();
				var pictureFrameType = new External.Office.Drawing.Shapetypes.PictureFrameType();
				// The shape type goes out before the shape element, whose first attribute is a
				// fixed prefix plus the id BuildShapeId derives from the same type object.
				pictureFrameType.Convert<ShapeTypeXmlWriter>(new ShapeTypeXmlWriter(writer));
				writer.WriteStartElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865409071), ResourceStrings.GetString(-1865403692));
				writer.WriteAttributeString(ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865220759) + ShapeTypeXmlWriter.BuildShapeId(pictureFrameType));
				var styleValue = new System.Text.StringBuilder();
				// mx and my are scales in thousandths. For example, dxaGoal 1440 with mx 500 gives
				// kx 0.5 and a width of 720 twips, which ToPoints converts for the style.
				var kx = picture.mx / 1000d;
				var ky = picture.my / 1000d;
				var w = new TwipsLength(picture.dxaGoal * kx);
				var h = new TwipsLength(picture.dyaGoal * ky);
				var ws = System.Convert.ToString(w.ToPoints(), LanguageMapper.crae);
				var hs = System.Convert.ToString(h.ToPoints(), LanguageMapper.crae);
				// When adjl holds for these options, ws and hs are both passed by reference to
				// bowc, which may change them before they enter the style.
				if (ShapeOptionReader.adjl(ae))
				{
					StringJoiner2.bowc<string>(ref ws, ref hs);
				}
				// Width goes first, then height, each between the same fixed prefix and suffix
				// strings. A rotation may be appended later.
				styleValue.Append(ResourceStrings.GetString(-1865409083)).Append(ws).Append(ResourceStrings.GetString(-1865409080));
				styleValue.Append(ResourceStrings.GetString(-1865409474)).Append(hs).Append(ResourceStrings.GetString(-1865409080));
				writer.WriteAttributeString(ResourceStrings.GetString(-1865399963), picture.ShapeContainer.GetHashCode().ToString());
				if (writeGfxData)
				{
					writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865409504), ResourceStrings.GetString(-1865404112), string.Empty);
				}
				// Only the listed property ids are handled, and any other option is skipped.
				// Border colors and the description become attributes on the shape element, crop
				// values are set on imageDataElement as an integer plus a fixed suffix, and
				// rotation extends the style text.
				foreach (var op in ae)
				{
					switch (op.pid)
					{
						case External.Office.Drawing.ShapeOptions.PropertyId.borderBottomColor:
							var bbc = new RgbColor((int)op.op);
							writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865409514), ResourceStrings.GetString(-1865404112), ResourceStrings.GetString(-1865220759) + bbc.GetText());
							break;
						case External.Office.Drawing.ShapeOptions.PropertyId.borderLeftColor:
							var blc = new RgbColor((int)op.op);
							writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865409522), ResourceStrings.GetString(-1865404112), ResourceStrings.GetString(-1865220759) + blc.GetText());
							break;
						case External.Office.Drawing.ShapeOptions.PropertyId.borderRightColor:
							var brc = new RgbColor((int)op.op);
							writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865409416), ResourceStrings.GetString(-1865404112), ResourceStrings.GetString(-1865220759) + brc.GetText());
							break;
						case External.Office.Drawing.ShapeOptions.PropertyId.borderTopColor:
							var btc = new RgbColor((int)op.op);
							writer.WriteAttributeString(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865409455), ResourceStrings.GetString(-1865404112), ResourceStrings.GetString(-1865220759) + btc.GetText());
							break;
						case External.Office.Drawing.ShapeOptions.PropertyId.cropFromBottom:
							{
								var value = (int)op.op;
								WriteAttribute(imageDataElement, null, ResourceStrings.GetString(-1865409460), value.ToString() + ResourceStrings.GetString(-1865223057), null);
							}
							break;
						case External.Office.Drawing.ShapeOptions.PropertyId.cropFromLeft:
							{
								var value = (int)op.op;
								WriteAttribute(imageDataElement, null, ResourceStrings.GetString(-1865409349), value.ToString() + ResourceStrings.GetString(-1865223057), null);
							}
							break;
						case External.Office.Drawing.ShapeOptions.PropertyId.cropFromRight:
							{
								var value = (int)op.op;
								WriteAttribute(imageDataElement, null, ResourceStrings.GetString(-1865409364), value.ToString() + ResourceStrings.GetString(-1865223057), null);
							}
							break;
						case External.Office.Drawing.ShapeOptions.PropertyId.cropFromTop:
							{
								var value = (int)op.op;
								WriteAttribute(imageDataElement, null, ResourceStrings.GetString(-1865409380), value.ToString() + ResourceStrings.GetString(-1865223057), null);
							}
							break;
						case External.Office.Drawing.ShapeOptions.PropertyId.wzDescription:
							var picDescription = ShapeOptionReader.adki(op);
							if (picDescription != null)
							{
								writer.WriteAttributeString(ResourceStrings.GetString(-1865409394), picDescription);
							}
							break;
						case External.Office.Drawing.ShapeOptions.PropertyId.rotation:
							var rotation = ShapeOptionReader.adjz(op);
							styleValue.Append(ResourceStrings.GetString(-1865409292)).Append(rotation).Append(';');
							break;
					}
				}
				// Written after the loop so that a rotation option is included. It must also come
				// before imageDataElement.WriteTo, because an XmlWriter accepts no attributes once
				// child content has started.
				writer.WriteAttributeString(ResourceStrings.GetString(-1865410237), styleValue.ToString());
				// The shared element gets the image reference and an empty second attribute, and
				// is then written whole as the first child.
				WriteAttribute(imageDataElement, ResourceStrings.GetString(-1865225269), ResourceStrings.GetString(-1865399963), hyperlink, ResourceStrings.GetString(-1865399956));
				WriteAttribute(imageDataElement, ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865214050), string.Empty, ResourceStrings.GetString(-1865404112));
				imageDataElement.WriteTo(writer);
				// Borders.
				WriteBorder(ResourceStrings.GetString(-1865409308), picture.brcTop);
				WriteBorder(ResourceStrings.GetString(-1865409324), picture.brcLeft);
				WriteBorder(ResourceStrings.GetString(-1865409341), picture.brcBottom);
				WriteBorder(ResourceStrings.GetString(-1865411792), picture.brcRight);
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// Writes one empty element whose attributes are the name GetBorderTypeName gives for the
	/// border type and the line width as plain integer text.
	/// </summary>
	private void WriteBorder(string name, External.Office.Doc.BorderCode border)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1865404158), name, ResourceStrings.GetString(-1865404152));
		writer.WriteAttributeString(ResourceStrings.GetString(-1865214328), GetBorderTypeName(border.brcType));
		writer.WriteAttributeString(ResourceStrings.GetString(-1865258715), border.dptLineWidth.ToString());
		writer.WriteEndElement();
		return;
	}

	protected BlipData GetBlip(External.Office.Drawing.BlipStoreEntry entry)
	{
		BlipData imgResource = null;
		if (entry != null)
		{
			// Only EMF, WMF, JPEG, CMYK JPEG (which shares the Jpeg kind), PNG and TIFF entries
			// get a resource. Any other type, like a null entry, returns null, and the picture
			// then has no image reference.
			var blipType = entry.btWin32;
			switch (blipType)
			{
				case External.Office.Drawing.BlipStoreEntry.BlipType.msoblipEMF:
					imgResource = container.ryx(BlipData.gcg.Emf);
					break;
				case External.Office.Drawing.BlipStoreEntry.BlipType.msoblipWMF:
					imgResource = container.ryx(BlipData.gcg.Wmf);
					break;
				case External.Office.Drawing.BlipStoreEntry.BlipType.msoblipJPEG:
				case External.Office.Drawing.BlipStoreEntry.BlipType.msoblipCMYKJPEG:
					imgResource = container.ryx(BlipData.gcg.Jpeg);
					break;
				case External.Office.Drawing.BlipStoreEntry.BlipType.msoblipPNG:
					imgResource = container.ryx(BlipData.gcg.Png);
					break;
				case External.Office.Drawing.BlipStoreEntry.BlipType.msoblipTIFF:
					imgResource = container.ryx(BlipData.gcg.Tiff);
					break;
			}
			// Bytes are written to the stream from cglg. An entry without a blip returns the
			// resource with nothing written.
			if (imgResource != null)
			{
				var imgStream = imgResource.cglg();
				if (entry.Blip != null)
				{
					blipType = entry.btWin32;
					if (blipType == External.Office.Drawing.BlipStoreEntry.BlipType.msoblipEMF ||
						blipType == External.Office.Drawing.BlipStoreEntry.BlipType.msoblipWMF)
					{
						// Metafile blips pass through Decrompress and its result is written, while
						// bitmap blips below write their m_pvBits bytes unchanged.
						var m = (External.Office.Drawing.MetafilePictBlip)entry.Blip;
						var unpackedEmfOrWmf = m.Decrompress();
						imgStream.Write(unpackedEmfOrWmf, 0, unpackedEmfOrWmf.Length);
					}
					else if (blipType == External.Office.Drawing.BlipStoreEntry.BlipType.msoblipJPEG ||
						blipType == External.Office.Drawing.BlipStoreEntry.BlipType.msoblipPNG ||
						blipType == External.Office.Drawing.BlipStoreEntry.BlipType.msoblipTIFF ||
						blipType == External.Office.Drawing.BlipStoreEntry.BlipType.msoblipCMYKJPEG)
					{
						var p = (External.Office.Drawing.BitmapBlip)entry.Blip;
						imgStream.Write(p.m_pvBits, 0, p.m_pvBits.Length);
					}
				}
			}
		}
		return imgResource;
	}
}
