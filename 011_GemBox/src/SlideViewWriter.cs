/*
 * SlideViewWriter reads a view-properties element into ViewProperties. Unnamespaced attributes
 * with selected names are gathered into an XmlAttributes bag. Children in one namespace are
 * dispatched by local name to readers for notes view, slide view and slide view state, and a set
 * of other names is stored through vfc. Each reader keeps its own attribute bag and stores it on
 * its target only when both vfb() and agxt() are true.
 */
using GemBox.Presentation;

internal sealed partial class SlideViewWriter : PresentationPartBase {
  public SlideViewWriter(fso owner, PackagePart part, ViewProperties viewProperties) : base(owner, part) {
    auxl = viewProperties;
  }

  public override object __n3ff96594debb8f912a973d48() {
    return auxl;
  }

  protected override void WriteContent(hpc element) {
    ReadViewProperties(element);
  }

  private void ReadViewProperties(hpc element) {
    var attributes = new XmlAttributes();
    // Only unnamespaced attributes named viewPr or normalViewPr are kept, keyed by local name.
    foreach (var attribute in element.bnqo().akyp()) {
      var name = attribute.bjnh();
      if (name.ajda() is null) {
        var localName = name.ajcz();
        if (localName == "viewPr" || localName == "normalViewPr") {
          attributes[attribute.bjnh().ajcz()] = attribute.bjni();
        }
      }
    }

    foreach (var child in element.bnqw()) {
      var name = child.bnqm();
      // Children outside the namespace given by this lookup are skipped.
      if (name.ajda() != StringLookup.ogo(-1325971610)) {
        continue;
      }

      var localName = name.ajcz();
      if (localName == "notesViewPr") {
        ReadCommonViewProperties(child, auxl.NotesViewProperties);
      } else if (localName == StringLookup.ogo(-1326441336)) {
        ReadCommonViewProperties(child, auxl.SlideViewProperties);
      } else if (localName == StringLookup.ogo(-1326441260)) {
        ReadSlideViewState(child, auxl.cfks());
      } else if (localName == StringLookup.ogo(-1326441306) || localName == "normalViewPr" ||
                 localName == StringLookup.ogo(-1326441217) || localName == StringLookup.ogo(-1326225229) ||
                 localName == StringLookup.ogo(-1326441238)) {
        if (vfb()) {
          vfc(child, attributes, child.bnqm().ajcz(), true);
        }
      }
    }

    // The collected attributes are attached only when both conditions hold; otherwise they are
    // discarded.
    if (vfb() && attributes.agxt()) {
      auxl.cfku(attributes);
    }
  }

  /// <summary>
  /// The cViewPr child adds to the same attribute bag that this method later stores through ccvk.
  /// </summary>
  private void ReadCommonViewProperties(hpc element, CommonSlideViewProperties properties) {
    var attributes = new XmlAttributes();
    foreach (var child in element.bnqw()) {
      var name = child.bnqm();
      if (name.ajda() != StringLookup.ogo(-1325971610)) {
        continue;
      }

      var localName = name.ajcz();
      switch (localName) {
        case "cViewPr":
          // The shared bag is passed in, so attributes found in the nested element are stored on
          // properties along with this level's own.
          ReadCommonSlideView(child, properties, attributes);
          break;
        default:
          if (localName == StringLookup.ogo(-1326225229) && vfb()) {
            vfc(child, attributes, localName, false);
          }

          break;
      }
    }

    if (vfb() && attributes.agxt()) {
      properties.ccvk(attributes);
    }
  }

  private void ReadCommonSlideView(hpc element, CommonSlideViewProperties properties, XmlAttributes attributes) {
    // origin, scale and varScale are added to the caller's bag; this method never stores the bag
    // itself.
    foreach (var attribute in element.bnqo().akyp()) {
      var name = attribute.bjnh();
      if (name.ajda() is null) {
        var localName = name.ajcz();
        if (localName == "origin" || localName == "scale" || localName == "varScale") {
          attributes[attribute.bjnh().ajcz()] = attribute.bjni();
        }
      }
    }

    foreach (var child in element.bnqw()) {
      var name = child.bnqm();
      if (name.ajda() != StringLookup.ogo(-1325971610)) {
        continue;
      }

      var localName = name.ajcz();
      if (localName == StringLookup.ogo(-1326324913)) {
        // auxp receives the same bag, so anything it adds ends up with the caller's attributes.
        auxp(child, properties, attributes);
      } else if (localName == "attrs") {
        if (vfb()) {
          vfc(child, attributes, localName, false);
        }
      }
    }
  }

  /// <summary>
  /// Unlike the other readers, this one matches the literal namespace "vp" and the literal name
  /// "p:cViewPr".
  /// </summary>
  private static void ReadCommonViewChildren(hpc element, CommonSlideViewProperties properties) {
    foreach (var child in element.bnqw()) {
      if (child.bnqm().ajda() != "vp") {
        continue;
      }

      if (child.bnqm().ajcz() == "p:cViewPr") {
        auxr(child, properties);
      }
    }
  }

  /// <summary>
  /// The guide list goes to aqml(), the child read by auxp goes to aqmk(), and any collected
  /// attributes are stored through aqmo.
  /// </summary>
  private void ReadSlideViewState(hpc element, SlideViewState state) {
    var attributes = new XmlAttributes();
    foreach (var child in element.bnqw()) {
      var name = child.bnqm();
      if (name.ajda() != StringLookup.ogo(-1325971610)) {
        continue;
      }

      var localName = name.ajcz();
      if (localName == StringLookup.ogo(-1326324913)) {
        auxp(child, state.aqmk(), attributes);
      } else if (localName == "guideLst") {
        auxt(child, state.aqml());
      } else if (localName == StringLookup.ogo(-1326225229)) {
        if (vfb()) {
          vfc(child, attributes, localName, false);
        }
      }
    }

    if (vfb() && attributes.agxt()) {
      state.aqmo(attributes);
    }
  }

  private PackagePart FindPart(hpc element) {
    // The part is found by using the value at element["p:sldSz", "@cx"] as the key into
    // asrm().ahru().
    return asrm().ahru()[element["p:sldSz", "@cx"]].alai();
  }
}
