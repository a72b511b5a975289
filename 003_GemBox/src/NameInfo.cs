using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;


internal sealed class NameInfo {
    private bool enabled;
    private string primaryName = string.Empty;
    private string secondaryName = string.Empty;

    internal NameInfo() {
    }

    /// <summary>
    /// This copies the two names and the enabled flag into a new instance.
    /// </summary>
    internal NameInfo(NameInfo other) {
        primaryName = other.primaryName;
        secondaryName = other.secondaryName;
        enabled = other.enabled;
    }

    public bool GetEnabled() {
        return enabled;
    }

    public void SetEnabled(bool value) {
        enabled = value;
    }

    public string GetPrimaryName() {
        return primaryName;
    }

    public void SetPrimaryName(string value) {
        primaryName = value;
    }

    public string GetSecondaryName() {
        return secondaryName;
    }

    public void SetSecondaryName(string value) {
        secondaryName = value;
    }
}
