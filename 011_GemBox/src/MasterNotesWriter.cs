/*
 * MasterNotesWriter fills a MasterNotesSlide from a notes master element. Each child in one
 * particular namespace is handled by its local name: common slide data, color map, transition and
 * text styles. One further name is passed to vfc, but only when bzno exists. Children in other
 * namespaces are ignored. After all children are read, bznw runs when vfb() is true.
 */
using GemBox.Presentation;

internal sealed partial class MasterNotesWriter : jgv {
  public MasterNotesWriter(fso owner, PackagePart part, MasterNotesSlide masterNotesSlide) : base(owner, part) {
    avsw = masterNotesSlide;
  }

  private MasterNotesSlide GetMasterNotesSlide() {
    return avsw;
  }

  protected override SlideObject GetSlideObject() {
    return GetMasterNotesSlide();
  }

  /// <summary>
  /// The slide object is returned here as well as through GetSlideObject.
  /// </summary>
  public override object __n3ff96594debb8f912a973d48() {
    return GetMasterNotesSlide();
  }

  protected override void WriteContent(hpc element) {
    ReadChildren(element);

    if (vfb()) {
      bznw();
    }
  }

  private void ReadChildren(hpc element) {
    foreach (var child in element.bnqw()) {
      // Only children whose namespace matches this looked-up value are considered; everything else
      // is skipped silently.
      if (child.bnqm().ajda() == StringLookup.ogo(-1325971610)) {
        var localName = child.bnqm().ajcz();
        switch (localName) {
          case "cSld":
            bznx(child);
            break;

          case "clrMap":
            GetMasterNotesSlide().cehe(bte.abbk(child));
            break;

          case "transition":
            jgv.bzql(child, GetMasterNotesSlide());
            break;

          case "txStyles":
            GetMasterNotesSlide().cdnn(bte.abao(child, this));
            break;

          default:
            // This branch applies only when bzno has been set; otherwise the element is dropped.
            if (localName == StringLookup.ogo(-1326225229) && bzno is not null) {
              vfc(child, bzno, StringLookup.ogo(-1326225229), true);
            }

            break;
        }
      }
    }
  }
}
