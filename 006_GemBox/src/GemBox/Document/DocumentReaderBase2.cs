/*
 * Wraps a FontCollection2 package, reads its parts by name, and builds a memoized ResourceEntry2
 * tree from ResourceEntry relations. BuildPartNode and CreateAttribute fill the shared parts
 * dictionary. CommitPendingParts later writes every cached node that still has no payload, so it
 * should run after the nodes are built. Dispose releases the package only when this reader owns
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GemBox.Document
{
	using Drawing;
	using Text;

	/// <exclude/>
    abstract class DocumentReaderBase2
        : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Dictionary<ResourceEntry, ResourceEntry2> parts;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly FontCollection2 package;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool isOwned;

		public abstract void Commit();

		internal DocumentReaderBase2(FontCollection2 package, bool isOwned)
		{
			this.package = package;
			this.isOwned = isOwned;
		}

		public FontCollection2 GetPackage()
		{
			return package;
		}

		public bool IsOwned()
		{
			return isOwned;
		}

		public bool TryReadPart(string partName, Action<Stream> readAction)
		{
			if (GetPackage().GetParts().TryGetPart(partName, out var part))
			{
				part.ReadStream(readAction);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Each entry maps to one node even when it is reached twice. The node is stored before its
		/// children are built, so a relation loop returns the stored node instead of recursing
		/// forever.
		/// </summary>
		internal ResourceEntry2 BuildPartNode(ResourceEntry entry)
		{
			if (parts == null)
			{
				parts = new Dictionary<ResourceEntry, ResourceEntry2>();
			}

			if (entry == null)
			{
				return null;
			}

			if (!parts.TryGetValue(entry, out var node))
			{
				parts.Add(entry, node = new ResourceEntry2(entry.GetName(), entry.GetDescription(), entry.IsHidden()));

				if (entry.HasRelations())
				{
					foreach (var cpt in entry.GetRelations())
					{
						node.AddChild(new ChildNode(cpt.GetBaseName(), cpt.GetFamilyName(), !cpt.IsVertical() ? BuildPartNode(cpt.ResolveFontFile()) : cpt.GetVariant()));
					}
				}
			}

			return node;
		}

		protected ChildNode CreateAttribute(FontKey4 p_ppt)
		{
			return new ChildNode(p_ppt.GetBaseName(), p_ppt.GetFamilyName(), !p_ppt.IsVertical() ? BuildPartNode(p_ppt.ResolveFontFile()) : p_ppt.GetVariant());
		}

		protected void CommitPendingParts()
		{
			if (parts != null)
			{
				foreach (var item in parts)
				{
					if (item.Value.GetPayload() == null)
					{
						new PartWriter(item.Key, item.Value).Write();
					}
				}
			}
		}

		protected virtual void ReleaseResources(bool isDisposing)
		{
			// A package that is not owned is left open here, so its owner can keep using it.
			if (isDisposing && isOwned)
			{
				GetPackage().Dispose();
			}
		}

		public void Dispose()
		{
			ReleaseResources(true);
		}
	}
}
