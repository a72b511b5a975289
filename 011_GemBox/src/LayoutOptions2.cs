using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class LayoutOptions2 {
	private bool isActive;
	private string title;
	private string caption;
	private string summary;
	private double scale;
	private int width;
	private int height;
	private int spacing;
	private int order;
	/// <summary>
	/// Starts empty rather than null, so readers can enumerate without a check unless a caller sets
	/// null.
	/// </summary>
	private VersionPair[] blocks = Array.Empty<VersionPair>();
	private Dictionary<int, byte> codes = new Dictionary<int, byte>();
	public LayoutOptions2() {
	}
	public bool GetIsActive() {
		return isActive;
	}
	public void SetIsActive(bool value) {
		isActive = value;
	}
	public string GetTitle() {
		return title;
	}
	public void SetTitle(string value) {
		title = value;
	}
	public string GetCaption() {
		return caption;
	}
	public void SetCaption(string value) {
		caption = value;
	}
	public string GetSummary() {
		return summary;
	}
	public void SetSummary(string value) {
		summary = value;
	}
	public double GetScale() {
		return scale;
	}
	public void SetScale(double value) {
		scale = value;
	}
	public int GetWidth() {
		return width;
	}
	public void SetWidth(int value) {
		width = value;
	}
	public int GetHeight() {
		return height;
	}
	public void SetHeight(int value) {
		height = value;
	}
	public int GetSpacing() {
		return spacing;
	}
	public void SetSpacing(int value) {
		spacing = value;
	}
	public int GetOrder() {
		return order;
	}
	public void SetOrder(int value) {
		order = value;
	}
	public VersionPair[] Blocks {
		get {
			return blocks;
		}
		set {
			blocks = value;
		}
	}
	/// <summary>
	/// The setter replaces the whole dictionary; the caller's instance is kept, not copied.
	/// </summary>
	public Dictionary<int, byte> Codes {
		get {
			return codes;
		}
		set {
			codes = value;
		}
	}
}
