/*
 * Keeps a presentation's master slides and adds the rules that apply only to masters on top of the
 * base slide-object collection. InsertNew builds a master, points its parent template at the
 * document's default master unless the collection is still empty, initializes it and inserts it
 * through Insert. ValidateItem, VerifyDetach and AddCore override base hooks: names must be
 * unique, a master cannot be detached while slides use its layouts or while it is the only one,
 * and an added master without an id gets the document's next slide id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Presentation
{
	public sealed class MasterSlideCollection : SlideObjectCollection<MasterSlide>
	{
		internal MasterSlideCollection(PresentationDocument ownerDocument)
			: base(ownerDocument)
		{
			ComponentInfo.ValidateLicense(ownerDocument);
		}

		/// <summary>
		/// Each new member re-exposes the base member with the same signature and forwards the call
		/// unchanged.
		/// </summary>
		public new int Count => base.Count;

		public new MasterSlide this[int index]
		{
			get => base[index];
			set => base[index] = value;
		}

		public new void Insert(int index, MasterSlide item) => base.Insert(index, item);

		public new void Add(MasterSlide item) => base.Add(item);

		public new void RemoveAt(int index) => base.RemoveAt(index);

		public new bool Contains(MasterSlide item) => base.Contains(item);

		public new int IndexOf(MasterSlide item) => base.IndexOf(item);

		public new bool Remove(MasterSlide item) => base.Remove(item);

		public new void Clear() => base.Clear();

		public new IEnumerator<MasterSlide> GetEnumerator() => base.GetEnumerator();

		public new MasterSlide InsertClone(int index, MasterSlide source, CloneContext context) => base.InsertClone(index, source, context);

		public new MasterSlide InsertClone(int index, MasterSlide source) => base.InsertClone(index, source);

		public new MasterSlide AddClone(MasterSlide source, CloneContext context) => base.AddClone(source, context);

		public new MasterSlide AddClone(MasterSlide source) => base.AddClone(source);

		public new MasterSlide this[string name] => base[name];

		public MasterSlide InsertNew(int index)
		{
			var item = new MasterSlide(this.OwnerDocument)
			{
				// If this is the first master slide, do not inherit it from anywhere.
				ParentTemplate = (this.Count == 0) ? null : this.OwnerDocument.DefaultMasterSlide,
			};

			// The master is initialized with the default context before it is inserted, so the
			// inserted item already carries its initial content.
			item.Initialize(SlideObject.DefaultContext);
			this.Insert(index, item);

			return item;
		}

		/// <summary>
		/// Appending is inserting at Count, so it follows the same parent-template rule as
		/// InsertNew.
		/// </summary>
		public MasterSlide AddNew() => this.InsertNew(this.Count);

		private protected override void ValidateItem(int index, MasterSlide item, bool replace)
		{
			// Base checks run first. In the name check, empty names are never compared. When
			// replacing, a name equal to the replaced item's name is allowed. For example,
			// replacing an item named A with another item named A passes, but a replacement named
			// B throws if some master is already named B.
			base.ValidateItem(index, item, replace);

			// Check whether another master slide has the same name.
			if (!string.IsNullOrEmpty(item.Name) && this[item.Name] is not null && (!replace || (this[index].Name != item.Name)))
				throw new InvalidOperationException(ErrorFormatter.NameAlreadyUsed(typeof(MasterSlide).Name));

			if (index == default)
			{
				var limitValue = this.OwnerDocument.LimitValue;
				if ((!ComponentInfo.HasExtendedLimit.Value || limitValue <= 1111 || limitValue >= 12568) && (limitValue <= 110 || limitValue >= 12568))
					throw new Exception(string.Concat(ComponentInfo.LimitMessageParts));
			}
		}

		/// <summary>
		/// The dependency check comes first: a master is refused if any document slide has one of
		/// this master's layout slides as its parent template. Otherwise the count check keeps at
		/// least one master.
		/// </summary>
		protected override void VerifyDetach(int index)
		{
			// Check whether master slide has any dependents.
			if (this.OwnerDocument.Slides.FirstOrDefault(slide => this[index].LayoutSlides.Contains(slide.ParentTemplate)) is not null)
				throw new InvalidOperationException(LocalizedText.Get(-1326447645));

			// Check whether it's the last master slide.
			if (this.Count == 1)
				throw new InvalidOperationException(LocalizedText.Get(-1326448035));
		}

		private protected override void AddCore(int index, MasterSlide item)
		{
			base.AddCore(index, item);

			// Only a master whose SlideId is still zero gets a new id, and the post-increment
			// advances the counter. For example, with NextSlideId 5 the master gets 5 and the
			// counter becomes 6.
			if (item.SlideId == default)
				item.SlideId = this.OwnerDocument.NextSlideId++;
		}
	}
}
