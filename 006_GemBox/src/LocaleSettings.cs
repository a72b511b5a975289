using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class LocaleSettings {
	private string name;

	private CultureInfo culture;

	public LocaleSettings() { }

	public string GetName() {
		return name;
	}

	public void SetName(string value) {
		name = value;
	}

	public CultureInfo GetCulture() {
		return culture;
	}

	public void SetCulture(CultureInfo value) {
		culture = value;
	}
}
