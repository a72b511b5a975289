/*
 * Walks a PDF page's content and adds entries to the collection returned by
 * documentModelElement.cpsk(). Text becomes one TextElement per whitespace-separated word with
 * simulated style, scaled size, color and bounds; images become ImageBrush entries; and paths with
 * a fill or stroke become PathStrokeBounds entries. A first pass calls cyao on every text element
 * before the second, transformed enumeration begins.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;

internal static class PageRenderer
{
	public static void RenderPage(dje_z8GUXN9VKS4G866TQ78NTFE69WZ7Q_ejd documentModelElement, PdfPage page, erg fontManager)
	{
		// ToList completes the query before any cyao call runs.
		foreach (var item in (from elem in page.GetContent().csks().cpxv(true)
				where elem.GetKind() == ContentKind3.Text
				select elem).ToList())
			((ContainerItem)item).cyao();
		// Both buffers are shared by every text element and are reset before each element and
		// after each word.
		StringBuilder sb = new StringBuilder();
		List<Quad> drawablesBuffer = new List<Quad>();
		{
			// The enumerator takes the page transform and is disposed in the finally block even if
			// an element throws.
			var fil = page.GetContent().csks().cpxv(page.GetPageTransform(), true).cpzz();
			try
			{
				while (fil.MoveNext())
				{
					var currentElem = fil.Current;
					switch (currentElem.GetKind())
					{
						case ContentKind3.Text:
							ContainerItem textElem = (ContainerItem)currentElem;
							// Text whose paint operator is None is kept even when unfilled, and
							// later gets fkg.bbvs with tint 1.
							var _flag = textElem.qhj.aruw().lpf() == PaintOperator.None;
							if (!textElem.GetFilled() && !_flag)
							{
								continue;
							}

							{
								Matrix copyExtensions = fil.cpzj();
								Matrix current = textElem.qho();
								Matrix3x2 graphicsStateTextMatrix = current.byiq();
								EffectCollection fontDescriptor = textElem.__n42fdb5f103fe01e4b473b455();
								string fontFamilyName =
									fontDescriptor.azka().bzpg().vwu();
								FontSimulation styles = FontSimulation.None;
								// Italic is simulated when bzpi is non-default; bold when bzpj is
								// 600 or more, so 700 gets bold and 400 does not.
								if (fontDescriptor.azka().bzpi() != default)
									styles |= FontSimulation.ItalicSimulation;
								if ((int)fontDescriptor.azka().bzpj() >= 600)
									styles |= FontSimulation.BoldSimulation;
								float num = (float)fontDescriptor.azkb();
								current = textElem.qho();

								Matrix3x2 graphicsStateTextMatrix2 = current.byiq();
								// Size is measured through the text matrix: (0,num) and (0,0) are
								// both mapped and the distance taken, so translation cancels; a
								// y-scale of 2 turns 12 into 24.
								Vector2 height = new Vector2(0f, num);
								Vector2 top = MatrixExtensions.ntd(in graphicsStateTextMatrix2, in height);
								Vector2 zero = default(Vector2);
								Vector2 scaled = top - MatrixExtensions.ntd(in graphicsStateTextMatrix2, in zero);
								num = scaled.Length();
								Point2D origin = textElem.cyak();
								DimensionSet font = fontManager.axrb(textElem.__n3bbe834bb131d8f55f76aedd(out double fontSize));
								ColorValue4 color = textElem.__n25cb8f9321a874ad4ff827f5();
								double tintScale = textElem.__n18d3845991e4e61b8ea12bf6();
								if (_flag)
								{
									color = fkg.bbvs;
									tintScale = 1d;
								}

								sb.Length = 0;
								drawablesBuffer.Clear();
								var cl = textElem.cyaj().bldg();
								try
								{
									while (cl.MoveNext())
									{
										TextLayoutRun @as = cl.Current;
										var text = @as.ToString();
										// Only a run of exactly one whitespace character ends a
										// word; the length check means consecutive spaces add no
										// empty element, so runs "a", " ", " ", "b" give "a" and
										// "b".
										if (text.Length == 1 && char.IsWhiteSpace(text[0]))
										{
											if (sb.Length > 0)
											{
												// Bounds are the box around all run quads gathered
												// for this word.
												documentModelElement.cpsk().Add(new TextElement(sb.ToString(), fontFamilyName,
													styles, num, ConvertColor(color, tintScale),
													Quad.BoundingOf(drawablesBuffer).GetBounds().bflu(), origin.ToVector2(), font,
													copyExtensions.byiq(), graphicsStateTextMatrix));
											}

											sb.Length = 0;
											drawablesBuffer.Clear();
										}
										else
										{
											sb.Append(text);
											drawablesBuffer.Add(@as.GetBounds());
										}
									}
								}
								finally
								{
									cl.Dispose();
								}

								// Flushes the last word, which has no whitespace run after it.
								if (sb.Length > 0)
								{
									documentModelElement.cpsk().Add(new TextElement(sb.ToString(), fontFamilyName,
										styles, num, ConvertColor(color, tintScale),
										Quad.BoundingOf(drawablesBuffer).GetBounds().bflu(), origin.ToVector2(), font,
										copyExtensions.byiq(), graphicsStateTextMatrix));
								}
							}

							break;
						case ContentKind3.Image:
							PictureElement imageElem = (PictureElement)currentElem;
							// Any exception while loading or placing an image is swallowed, so
							// that image is left out and the page continues.
							try
							{
								CachedData image = fontManager.axra(imageElem);
								Matrix imageTransform = fil.cpzj();
								// byjn is applied with the element's qhk before byiq converts the
								// matrix.
								imageTransform.byjn(in imageElem.qhk);
								documentModelElement.cpsk().Add(new ImageBrush(image, imageTransform.byiq()));
							}
							catch
							{
							}

							break;
						case ContentKind3.Path:
							{
								ShapePath pathElem = (ShapePath)currentElem;
								var hasFill = pathElem.GetFilled();
								var hasStroke = pathElem.__nbd2eb3049297ddab6f6cbc3a();
								// Paths with neither fill nor stroke add nothing.
								if (!hasFill && !hasStroke)
									break;
								Matrix pathTransform = fil.cpzj();
								pathTransform.byjn(in pathElem.qhk);
								// An absent fill uses ColorValue2.ayjw and an absent stroke a
								// default Pen2.
								documentModelElement.cpsk().Add(new PathStrokeBounds(pathElem.ToGeometry(),
									hasFill ? ConvertColor(pathElem.__n25cb8f9321a874ad4ff827f5(), pathElem.__n18d3845991e4e61b8ea12bf6()) : ColorValue2.ayjw,
									hasStroke ? ConvertLine(pathElem.qhj.aruu(), pathElem.__n30834185971db560a6f30a4c()) : default(Pen2),
									pathTransform.byiq()));
								break;
							}
					}
				}
			}
			finally
			{
				fil.Dispose();
			}
		}
	}

	private static ColorValue2 ConvertColor(ColorValue4 color, double tintScale)
	{
		// Only colors with an RGB form convert; tintScale becomes the first component and each
		// value passes through ayky, while others give ayjw.
		if (color.TryGetRgb(out double red, out double green, out double blue))
			return new ColorValue2(ColorValue2.ayky(tintScale), ColorValue2.ayky(red), ColorValue2.ayky(green), ColorValue2.ayky(blue));
		else
			return ColorValue2.ayjw;
	}

	private static Pen2 ConvertLine(FontKey src, double tintScale)
	{
		// Pen color uses the same tint conversion; bbnr and bbnt are cast straight to cap and join
		// kinds.
		return new Pen2(
			ConvertColor(src.bbod(), tintScale),
			src.bbnp(),
			(CapKind)src.bbnr(),
			(JoinKind)src.bbnt(),
			src.bbnv(),
			ConvertPair(src.bbnx()));
	}

	private static WeightedVector ConvertPair(Weights source)
	{
		// Copies the values and total as they are.
		return new WeightedVector(source.GetValues(), source.GetTotal());
	}
}
