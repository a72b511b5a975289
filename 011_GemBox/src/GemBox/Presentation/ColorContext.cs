/*
 * Builds static color tables from the ColorDescriptionAttribute on each ColorName value. These are
 * a DrawingColor per name, the scheme colors, an ARGB-to-name map and a set of known colors
 * including tints and shades of ten chosen entries. Most lookups index those arrays by the integer
 * value of ColorName. They therefore rely on the enum values running from 0 in declaration order,
 * with the scheme names contiguous from 141. Initialization order matters: each static field reads
 * the ones declared above it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Presentation {

	internal sealed class ColorContext : GemBox.ColorContext {
		
		ColorContext() {
			
		}
		
		/// <summary>
		/// Enum values are the static fields of the enum type. They are taken in declaration order,
		/// so position n must hold the ColorName whose value is n for the later array lookups to
		/// hit the right entry.
		/// </summary>
		static readonly ColorDescriptionAttribute[] _descriptionAttributes = typeof(ColorName).GetFields().Where((field, index) => field.IsStatic && Enum.IsDefined(typeof(ColorName), (ColorName) field.GetValue(null))).Select(field => (ColorDescriptionAttribute) Attribute.GetCustomAttribute(field, typeof(ColorDescriptionAttribute))).ToArray();
		/// <summary>
		/// An entry is null when its color type is not Preset, Scheme or System, except
		/// Transparent. Transparent becomes an RGB color with alpha set to 0.
		/// </summary>
		static readonly DrawingColor[] _presetColors = _descriptionAttributes.Select((attribute, index) => CreatePresetColor(attribute, index)).ToArray();
		/// <summary>
		/// The nth scheme entry is built from name value 141 + n. GetThemeColor subtracts 141, so
		/// the scheme entries must be contiguous from 141.
		/// </summary>
		static readonly DrawingColor[] _themeColors = _descriptionAttributes.Where(attribute => attribute.ColorType == ColorType.Scheme).Select((attribute, index) => CreateThemeColor(141 + index)).ToArray();
		/// <summary>
		/// Keeps entry 2 and the preset entries, then names the kth kept entry as value k + 2. This
		/// matches only if the kept entries run contiguously from value 2. ToDictionary throws
		/// during type initialization if two kept entries share an ARGB value.
		/// </summary>
		static readonly IDictionary<int, ColorName> _colorIndexDictionary = _descriptionAttributes.Where((attribute, index) => index == 2 || attribute.ColorType == ColorType.Preset).Select((attribute, index) => new Pair<int, ColorName>((int) attribute.Argb, (ColorName) (index + 2))).ToDictionary(p => p.First, p => p.Second);
		/// <summary>
		/// Positive steps tint and negative steps shade. For example, 0.6 becomes LumMod 0.4 with
		/// LumOff 0.6, and -0.25 becomes LumMod 0.75.
		/// </summary>
		static readonly Double[] _lightness = {0.8, 0.6, 0.4, -0.25, -0.5};
		/// <summary>
		/// Each value is the key itself, so the dictionary acts as a set of known instances.
		/// GetBaseColor returns the stored instance equal to its argument, which depends on
		/// DrawingColor equality. A duplicate color throws at type initialization.
		/// </summary>
		static readonly IDictionary<DrawingColor, DrawingColor> _themeColorToBaseColorDictionary = _presetColors.Where(color => color != null)
			.Concat(GetThemeShades(_presetColors[147], _lightness))
			.Concat(GetThemeShades(_presetColors[149], _lightness))
			.Concat(GetThemeShades(_presetColors[148], _lightness))
			.Concat(GetThemeShades(_presetColors[150], _lightness))
			.Concat(GetThemeShades(_presetColors[141], _lightness))
			.Concat(GetThemeShades(_presetColors[142], _lightness))
			.Concat(GetThemeShades(_presetColors[143], _lightness))
			.Concat(GetThemeShades(_presetColors[144], _lightness))
			.Concat(GetThemeShades(_presetColors[145], _lightness))
			.Concat(GetThemeShades(_presetColors[146], _lightness))
			.ToDictionary(color => color);
		
		static DrawingColor CreatePresetColor(ColorDescriptionAttribute attribute, int index) {
			
			ColorName colorName = (ColorName) index;
			
			switch (attribute.ColorType) {
				
				case ColorType.Preset:
					return new PresetColor(colorName, null);
				
				case ColorType.Scheme:
					return new SchemeColor(colorName, null);
				
				case ColorType.System:
					return new SystemColor(colorName, null, null);
				
				default:
					
					if (colorName == ColorName.Transparent)
						return new RgbColor(0, new[] { new ColorTransform(ColorTransformType.Alpha, 0.0) });
					
					return null;
			}
		}
		
		static DrawingColor CreateThemeColor(int index) {
			
			switch ((ColorName) index) {
				
				case ColorName.ThemeBackground1:
					return new SystemColor(ColorName.SystemWindow, null, null);
				
				case ColorName.ThemeText1:
					return new SystemColor(ColorName.SystemWindowText, null, null);
				
				default:
					// The mask keeps the low 24 bits, so 0xAARRGGBB becomes 0x00RRGGBB.
					return new RgbColor((int) _descriptionAttributes[index].Argb & 0xFFFFFF, null);
			}
		}
		
		static IEnumerable<DrawingColor> GetThemeShades(DrawingColor color, IEnumerable<Double> lightness) {
			
			foreach (Double luminance in lightness) {

				if (luminance > 0.0f)
					yield return color.CreateColorTransform(new[] { new ColorTransform(ColorTransformType.LumMod, (1f - luminance)), new ColorTransform(ColorTransformType.LumOff, luminance) });
				else if (luminance < 0.0f)
					yield return color.CreateColorTransform(new[] { new ColorTransform(ColorTransformType.LumMod, 1f + luminance) });
				else
					yield return color;
			}
		}

		public static readonly ColorContext Instance = new ColorContext();
		
		public static DrawingColor GetColor(ColorName colorName) {
			// Can return null for names whose color type has no DrawingColor.
			return _presetColors[(int) colorName];
		}
		
		public static DrawingColor GetBaseColor(DrawingColor color) {

			if (color == null)
				return null;
			
			DrawingColor baseColor;
			return (_themeColorToBaseColorDictionary.TryGetValue(color, out baseColor)) ? baseColor : color;
		}
		
		public static bool IsCustomLuminance(Double value) {
			// Exact equality: only the five listed values match.
			return Array.IndexOf(_lightness, value) >= 0;
		}
		
		public static ColorType GetColorType(ColorName colorName) {
			return _descriptionAttributes[(int) colorName].ColorType;
		}
		
		public static ColorName GetColorName(int argb) {
			
			ColorName colorName;
			
			// An ARGB value not in the map comes back as ColorName.Custom.
			return (_colorIndexDictionary.TryGetValue(argb, out colorName)) ? colorName : ColorName.Custom;
		}
		
		public static int GetColorArgb(ColorName colorName) {
			return (int) _descriptionAttributes[(int) colorName].Argb;
		}
		
		public static DrawingColor GetThemeColor(ColorName colorName) {
			// Valid only for names in the scheme range. A name below 141 gives a negative index
			// and throws.
			return _themeColors[(int) colorName - 141];
		}

		public static int GetSystemColorArgb(ColorName colorName) {
			// The ARGB value comes from the ISystemColorProvider registered with Services, using
			// the attribute's SystemName.
			return Services.Get<ISystemColorProvider>().GetArgb(_descriptionAttributes[(int) colorName].SystemName);
		}

		public DrawingColor GetSchemeColor(ColorName colorName) {
			return GetThemeColor(colorName);
		}

		public DrawingColor GetThemeShade() {
			return _presetColors[153];
		}
	}
}
