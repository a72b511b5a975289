internal sealed class LayoutBuilder : pt<uh, dvm, bex> {
    public LayoutBuilder() {
    }

    public override LayoutOptions CreateProperties() {
        LayoutOptions result = new LayoutOptions();
        // A true flag maps to 1 and false to 2; the same mapping is repeated in BuildLayout and
        // both places must stay in step.
        result.upg((dtz) (iet().jcf() ? 1 : 2));
        return result;
    }

    public override void BuildLayout(byi keyFrame, bex value) {
        dvm keyFrameAnimation = new dvm(iet());
        keyFrameAnimation.zys().upg((dtz) (iet().jcf() ? 1 : 2));
        // The key frame's value is used for both of the first two arguments, and the last two are
        // zero.
        keyFrameAnimation.zys().upg((byi) new dxw(keyFrame.__nfe5d4d6bb2007800091779c1(), keyFrame.__nfe5d4d6bb2007800091779c1(), 0d, 0d));
        iew(keyFrameAnimation);
    }

    /// <summary>
    /// Nothing is left to flush here, because BuildLayout hands each animation over as soon as it
    /// is built.
    /// </summary>
    public override void Finish(LayoutContext animation) {
    }
}
