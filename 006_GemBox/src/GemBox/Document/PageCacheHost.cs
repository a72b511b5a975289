using System.Runtime.CompilerServices;
using GemBox.Document.AutoNumbering;
using GemBox.Document.Tables;
using GemBox.Document.Themes;

namespace GemBox.Document
{
	internal sealed class PageCacheHost : eyc, eik, czq
	{
		public PageCacheHost()
		{
			this.store = new fxx(this);
			this.helper = new goo(this);
		}

		public fxx GetStore()
		{
			return this.store;
		}

		[SpecialName]
		public goo __nae2fefabd48f660c6c011df0()
		{
			return this.helper;
		}

		public bool IsEnabled()
		{
			return this.enabled;
		}

		public void SetEnabled(bool value)
		{
			this.enabled = value;
		}

		public string GetLabel()
		{
			return this.label;
		}

		public void SetLabel(string value)
		{
			this.label = value;
		}

		public PageCacheHost Owner
		{
			get
			{
				return this.owner;
			}
			set
			{
				this.owner = value;
			}
		}

		fxx eik.__n92f7efb6cb9348e26ded8e60()
		{
			return this.GetStore();
		}

		tr czq.__n7ae5110991db27930cf05a38()
		{
			return axl.slt;
		}

		private fxx store;

		private goo helper;

		private bool enabled;

		private string label;

		private PageCacheHost owner;
	}
}
