using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
// Describes the current position of a walk over storage entries.
internal sealed class VisitContext {
	private ContentPartBase entry;

	private ContentPartBase parent;

	private int depth;

	private bool continueSiblings;

	private bool descend;

	private bool continueWalk;

	private ArrayList siblings;

	internal VisitContext(ContentPartBase entry, ContentPartBase parent, int depth, bool continueSiblings, bool descend, bool continueWalk, ArrayList siblings) {
		this.entry = entry;
		this.parent = parent;
		this.depth = depth;
		this.continueSiblings = continueSiblings;
		this.descend = descend;
		this.continueWalk = continueWalk;
		this.siblings = siblings;
	}

	internal ContentPartBase GetEntry() {
		return this.entry;
	}

	internal ContentPartBase GetParent() {
		return this.parent;
	}

	internal int GetDepth() {
		return this.depth;
	}

	internal bool GetContinueSiblings() {
		return this.continueSiblings;
	}

	internal void SetContinueSiblings(bool value) {
		this.continueSiblings = value;
	}

	public bool GetDescend() {
		return this.descend;
	}

	public void SetDescend(bool value) {
		this.descend = value;
	}

	public bool GetContinueWalk() {
		return this.continueWalk;
	}

	public void SetContinueWalk(bool value) {
		this.continueWalk = value;
	}

	public ArrayList GetSiblings() {
		return this.siblings;
	}
}
