/// <summary>
/// Builds, once per application domain, a lookup from a set of GemBox ShapeType values to ordered
/// lists of strings, and hands that lookup to callers. Each string comes from
/// ResourceStrings.GetString with a fixed integer key, and all of those calls run together when the
/// static field is first initialized, before any caller can read the table. Several shapes reuse
/// the same keys, and four of the arrow shapes have identical eight-entry lists. The shared state
/// is the single static dictionary, which GetShapeStrings returns directly.
/// </summary>
internal static class ShapeStringTable
{
    /// <summary>
    /// Holds twenty-nine ShapeType keys, each mapped to its own List instance, even where two lists
    /// hold the same keys, as with the four single-direction arrows or the two rectangular
    /// callouts. Entries use indexer syntax, so a repeated ShapeType key would replace the earlier
    /// list rather than throw. Order inside each list is kept as written, and a list may repeat a
    /// string (RectangularCallout repeats several keys), so it is not a set. If any GetString call
    /// throws during initialization, the type fails to initialize and every later access raises
    /// TypeInitializationException.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<GemBox.Document.Drawing.ShapeType, System.Collections.Generic.List<string>> shapeStrings = new System.Collections.Generic.Dictionary<GemBox.Document.Drawing.ShapeType, System.Collections.Generic.List<string>>()
    {
        [GemBox.Document.Drawing.ShapeType.Oval] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864963090), ResourceStrings.GetString(-1864963105), ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963135), ResourceStrings.GetString(-1864963535),
            ResourceStrings.GetString(-1864963549), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864963581), ResourceStrings.GetString(-1864963467), ResourceStrings.GetString(-1864963484), ResourceStrings.GetString(-1864963492), ResourceStrings.GetString(-1864963512), ResourceStrings.GetString(-1864963424),
            ResourceStrings.GetString(-1864963439), ResourceStrings.GetString(-1864963455), ResourceStrings.GetString(-1864963342), ResourceStrings.GetString(-1864963360), ResourceStrings.GetString(-1864963376), ResourceStrings.GetString(-1864963391), ResourceStrings.GetString(-1864963792), ResourceStrings.GetString(-1864963794),
            ResourceStrings.GetString(-1864963812), ResourceStrings.GetString(-1864963829), ResourceStrings.GetString(-1864963718), ResourceStrings.GetString(-1864963760), ResourceStrings.GetString(-1864963651), ResourceStrings.GetString(-1864963690), ResourceStrings.GetString(-1864963594), ResourceStrings.GetString(-1864963611),
            ResourceStrings.GetString(-1864963627), ResourceStrings.GetString(-1864963635), ResourceStrings.GetString(-1864964034), ResourceStrings.GetString(-1864964050), ResourceStrings.GetString(-1864964065), ResourceStrings.GetString(-1864964083), ResourceStrings.GetString(-1864963971), ResourceStrings.GetString(-1864963986),
            ResourceStrings.GetString(-1864964003), ResourceStrings.GetString(-1864963921), ResourceStrings.GetString(-1864963961), ResourceStrings.GetString(-1864963851), ResourceStrings.GetString(-1864963868), ResourceStrings.GetString(-1864963886), ResourceStrings.GetString(-1864963903), ResourceStrings.GetString(-1864962241),
            ResourceStrings.GetString(-1864962258), ResourceStrings.GetString(-1864962276), ResourceStrings.GetString(-1864962293), ResourceStrings.GetString(-1864962182), ResourceStrings.GetString(-1864962222), ResourceStrings.GetString(-1864962237), ResourceStrings.GetString(-1864962125), ResourceStrings.GetString(-1864962140),
            ResourceStrings.GetString(-1864962158), ResourceStrings.GetString(-1864962174), ResourceStrings.GetString(-1864962061), ResourceStrings.GetString(-1864962078), ResourceStrings.GetString(-1864962508), ResourceStrings.GetString(-1864962516), ResourceStrings.GetString(-1864962534), ResourceStrings.GetString(-1864962552),
            ResourceStrings.GetString(-1864962458), ResourceStrings.GetString(-1864962476), ResourceStrings.GetString(-1864962486), ResourceStrings.GetString(-1864962400), ResourceStrings.GetString(-1864962426), ResourceStrings.GetString(-1864962308), ResourceStrings.GetString(-1864962351), ResourceStrings.GetString(-1864962762),
            ResourceStrings.GetString(-1864962773)
        },
        [GemBox.Document.Drawing.ShapeType.RoundedRectangle] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865223957), ResourceStrings.GetString(-1864962816), ResourceStrings.GetString(-1864962717), ResourceStrings.GetString(-1864962722), ResourceStrings.GetString(-1864962738), ResourceStrings.GetString(-1864962625), ResourceStrings.GetString(-1864962642), ResourceStrings.GetString(-1864962660),
            ResourceStrings.GetString(-1864962675), ResourceStrings.GetString(-1864962561), ResourceStrings.GetString(-1864962578)
        },
        [GemBox.Document.Drawing.ShapeType.RoundDiagonalCornerRectangle] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864962594), ResourceStrings.GetString(-1864963090), ResourceStrings.GetString(-1864963105), ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864962609),
            ResourceStrings.GetString(-1864963009), ResourceStrings.GetString(-1864963025), ResourceStrings.GetString(-1864963484), ResourceStrings.GetString(-1864963045), ResourceStrings.GetString(-1864963070), ResourceStrings.GetString(-1864963063), ResourceStrings.GetString(-1864962961), ResourceStrings.GetString(-1864962978),
            ResourceStrings.GetString(-1864962892), ResourceStrings.GetString(-1864962909), ResourceStrings.GetString(-1864962937), ResourceStrings.GetString(-1864962821), ResourceStrings.GetString(-1864962839), ResourceStrings.GetString(-1864962866), ResourceStrings.GetString(-1864965315), ResourceStrings.GetString(-1864965332),
            ResourceStrings.GetString(-1864965369), ResourceStrings.GetString(-1864965255), ResourceStrings.GetString(-1864965294), ResourceStrings.GetString(-1864965198), ResourceStrings.GetString(-1864965215), ResourceStrings.GetString(-1864965231), ResourceStrings.GetString(-1864965239), ResourceStrings.GetString(-1864965126),
            ResourceStrings.GetString(-1864965142), ResourceStrings.GetString(-1864965157), ResourceStrings.GetString(-1864965175), ResourceStrings.GetString(-1864964050), ResourceStrings.GetString(-1864965575), ResourceStrings.GetString(-1864965609), ResourceStrings.GetString(-1864965511), ResourceStrings.GetString(-1864965552),
            ResourceStrings.GetString(-1864965554), ResourceStrings.GetString(-1864965444), ResourceStrings.GetString(-1864965462), ResourceStrings.GetString(-1864965479), ResourceStrings.GetString(-1864965385), ResourceStrings.GetString(-1864965403), ResourceStrings.GetString(-1864965421), ResourceStrings.GetString(-1864965439),
            ResourceStrings.GetString(-1864965840), ResourceStrings.GetString(-1864965848), ResourceStrings.GetString(-1864965863), ResourceStrings.GetString(-1864965879), ResourceStrings.GetString(-1864965766), ResourceStrings.GetString(-1864965784), ResourceStrings.GetString(-1864962125), ResourceStrings.GetString(-1864965800),
            ResourceStrings.GetString(-1864965706), ResourceStrings.GetString(-1864965736), ResourceStrings.GetString(-1864965633), ResourceStrings.GetString(-1864965651), ResourceStrings.GetString(-1864965669), ResourceStrings.GetString(-1864965687), ResourceStrings.GetString(-1864966105), ResourceStrings.GetString(-1864966116),
            ResourceStrings.GetString(-1864966030), ResourceStrings.GetString(-1864966057), ResourceStrings.GetString(-1864966067), ResourceStrings.GetString(-1864965982), ResourceStrings.GetString(-1864966009), ResourceStrings.GetString(-1864965892), ResourceStrings.GetString(-1864965935), ResourceStrings.GetString(-1864965950),
            ResourceStrings.GetString(-1864964300), ResourceStrings.GetString(-1864964308), ResourceStrings.GetString(-1864964323), ResourceStrings.GetString(-1864964339), ResourceStrings.GetString(-1864964226), ResourceStrings.GetString(-1864964244), ResourceStrings.GetString(-1864964260), ResourceStrings.GetString(-1864964275),
            ResourceStrings.GetString(-1864964165), ResourceStrings.GetString(-1864964211), ResourceStrings.GetString(-1864964124), ResourceStrings.GetString(-1864964142), ResourceStrings.GetString(-1864964159), ResourceStrings.GetString(-1864964545), ResourceStrings.GetString(-1864964563), ResourceStrings.GetString(-1864964581),
            ResourceStrings.GetString(-1864964599), ResourceStrings.GetString(-1864964505), ResourceStrings.GetString(-1864964523), ResourceStrings.GetString(-1864964540), ResourceStrings.GetString(-1864964420), ResourceStrings.GetString(-1864964435), ResourceStrings.GetString(-1864964451), ResourceStrings.GetString(-1864964466),
            ResourceStrings.GetString(-1864964356), ResourceStrings.GetString(-1864964372), ResourceStrings.GetString(-1864964387), ResourceStrings.GetString(-1864964405), ResourceStrings.GetString(-1864964835), ResourceStrings.GetString(-1864964748), ResourceStrings.GetString(-1864964767), ResourceStrings.GetString(-1864964770),
            ResourceStrings.GetString(-1864964789), ResourceStrings.GetString(-1864964680), ResourceStrings.GetString(-1864964706), ResourceStrings.GetString(-1864964621), ResourceStrings.GetString(-1864964631), ResourceStrings.GetString(-1864964658), ResourceStrings.GetString(-1864965086), ResourceStrings.GetString(-1864965114),
            ResourceStrings.GetString(-1864964998), ResourceStrings.GetString(-1864965026), ResourceStrings.GetString(-1864965043), ResourceStrings.GetString(-1864964931), ResourceStrings.GetString(-1864964972), ResourceStrings.GetString(-1864964988), ResourceStrings.GetString(-1864964877), ResourceStrings.GetString(-1864964893),
            ResourceStrings.GetString(-1864964912), ResourceStrings.GetString(-1864964913), ResourceStrings.GetString(-1864967361), ResourceStrings.GetString(-1864967380), ResourceStrings.GetString(-1864967302), ResourceStrings.GetString(-1864967344), ResourceStrings.GetString(-1864967348), ResourceStrings.GetString(-1864967239),
            ResourceStrings.GetString(-1864967275), ResourceStrings.GetString(-1864967293), ResourceStrings.GetString(-1864967184), ResourceStrings.GetString(-1864967187), ResourceStrings.GetString(-1864967206), ResourceStrings.GetString(-1864967625), ResourceStrings.GetString(-1864967643), ResourceStrings.GetString(-1864967652),
            ResourceStrings.GetString(-1864967668), ResourceStrings.GetString(-1864967557), ResourceStrings.GetString(-1864967573), ResourceStrings.GetString(-1864967592), ResourceStrings.GetString(-1864967497), ResourceStrings.GetString(-1864967513), ResourceStrings.GetString(-1864967532), ResourceStrings.GetString(-1864967454),
            ResourceStrings.GetString(-1864967464), ResourceStrings.GetString(-1864967884), ResourceStrings.GetString(-1864967904), ResourceStrings.GetString(-1864967908), ResourceStrings.GetString(-1864967928), ResourceStrings.GetString(-1864967828), ResourceStrings.GetString(-1864967871), ResourceStrings.GetString(-1864967771),
            ResourceStrings.GetString(-1864967782), ResourceStrings.GetString(-1864967683), ResourceStrings.GetString(-1864967728), ResourceStrings.GetString(-1864968141), ResourceStrings.GetString(-1864968170), ResourceStrings.GetString(-1864968187), ResourceStrings.GetString(-1864968075), ResourceStrings.GetString(-1864968084),
            ResourceStrings.GetString(-1864968100), ResourceStrings.GetString(-1864968117), ResourceStrings.GetString(-1864968005), ResourceStrings.GetString(-1864968024), ResourceStrings.GetString(-1864968057), ResourceStrings.GetString(-1864967945), ResourceStrings.GetString(-1864967964), ResourceStrings.GetString(-1864966350),
            ResourceStrings.GetString(-1864966360), ResourceStrings.GetString(-1864966396), ResourceStrings.GetString(-1864966286), ResourceStrings.GetString(-1864966290), ResourceStrings.GetString(-1864966309), ResourceStrings.GetString(-1864966328), ResourceStrings.GetString(-1864966235), ResourceStrings.GetString(-1864966254),
            ResourceStrings.GetString(-1864966257), ResourceStrings.GetString(-1864966147), ResourceStrings.GetString(-1864966188), ResourceStrings.GetString(-1864966204), ResourceStrings.GetString(-1864966605), ResourceStrings.GetString(-1864966621), ResourceStrings.GetString(-1864966640), ResourceStrings.GetString(-1864966641),
            ResourceStrings.GetString(-1864966529), ResourceStrings.GetString(-1864966548), ResourceStrings.GetString(-1864966470), ResourceStrings.GetString(-1864966512), ResourceStrings.GetString(-1864966516), ResourceStrings.GetString(-1864966408), ResourceStrings.GetString(-1864966444), ResourceStrings.GetString(-1864966464),
            ResourceStrings.GetString(-1864966875), ResourceStrings.GetString(-1864966887), ResourceStrings.GetString(-1864966786), ResourceStrings.GetString(-1864966830), ResourceStrings.GetString(-1864966731), ResourceStrings.GetString(-1864966744), ResourceStrings.GetString(-1864966773)
        },
        [GemBox.Document.Drawing.ShapeType.RoundSingleCornerRectangle] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864962594), ResourceStrings.GetString(-1864963090), ResourceStrings.GetString(-1864963105), ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864962609),
            ResourceStrings.GetString(-1864963009), ResourceStrings.GetString(-1864963025), ResourceStrings.GetString(-1864963484), ResourceStrings.GetString(-1864963045), ResourceStrings.GetString(-1864963063), ResourceStrings.GetString(-1864966674), ResourceStrings.GetString(-1864966691), ResourceStrings.GetString(-1864967119),
            ResourceStrings.GetString(-1864965332), ResourceStrings.GetString(-1864967136), ResourceStrings.GetString(-1864967166), ResourceStrings.GetString(-1864967045), ResourceStrings.GetString(-1864967077), ResourceStrings.GetString(-1864965215), ResourceStrings.GetString(-1864967094), ResourceStrings.GetString(-1864967006),
            ResourceStrings.GetString(-1864967021), ResourceStrings.GetString(-1864967037), ResourceStrings.GetString(-1864966924), ResourceStrings.GetString(-1864966942), ResourceStrings.GetString(-1864966958), ResourceStrings.GetString(-1864966973), ResourceStrings.GetString(-1864969423), ResourceStrings.GetString(-1864969469),
            ResourceStrings.GetString(-1864969350), ResourceStrings.GetString(-1864969368), ResourceStrings.GetString(-1864969402), ResourceStrings.GetString(-1864969292), ResourceStrings.GetString(-1864969309), ResourceStrings.GetString(-1864969327), ResourceStrings.GetString(-1864969329), ResourceStrings.GetString(-1864969219),
            ResourceStrings.GetString(-1864969237), ResourceStrings.GetString(-1864969254), ResourceStrings.GetString(-1864969678), ResourceStrings.GetString(-1864969693), ResourceStrings.GetString(-1864969709), ResourceStrings.GetString(-1864969724), ResourceStrings.GetString(-1864969614), ResourceStrings.GetString(-1864969630),
            ResourceStrings.GetString(-1864969645), ResourceStrings.GetString(-1864969663), ResourceStrings.GetString(-1864969581), ResourceStrings.GetString(-1864969590), ResourceStrings.GetString(-1864969480), ResourceStrings.GetString(-1864969514), ResourceStrings.GetString(-1864969532), ResourceStrings.GetString(-1864969934),
            ResourceStrings.GetString(-1864969961), ResourceStrings.GetString(-1864969971), ResourceStrings.GetString(-1864969886), ResourceStrings.GetString(-1864969896), ResourceStrings.GetString(-1864969795), ResourceStrings.GetString(-1864969838), ResourceStrings.GetString(-1864969737)
        },
        [GemBox.Document.Drawing.ShapeType.RoundSameSideCornerRectangle] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864962594), ResourceStrings.GetString(-1864963090), ResourceStrings.GetString(-1864963105), ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864962609),
            ResourceStrings.GetString(-1864963009), ResourceStrings.GetString(-1864963025), ResourceStrings.GetString(-1864963484), ResourceStrings.GetString(-1864963045), ResourceStrings.GetString(-1864963070), ResourceStrings.GetString(-1864963063), ResourceStrings.GetString(-1864969748), ResourceStrings.GetString(-1864962978),
            ResourceStrings.GetString(-1864969765), ResourceStrings.GetString(-1864969782), ResourceStrings.GetString(-1864962909), ResourceStrings.GetString(-1864962937), ResourceStrings.GetString(-1864970184), ResourceStrings.GetString(-1864962866), ResourceStrings.GetString(-1864970211), ResourceStrings.GetString(-1864965332),
            ResourceStrings.GetString(-1864965369), ResourceStrings.GetString(-1864965255), ResourceStrings.GetString(-1864965294), ResourceStrings.GetString(-1864965198), ResourceStrings.GetString(-1864965215), ResourceStrings.GetString(-1864965231), ResourceStrings.GetString(-1864965239), ResourceStrings.GetString(-1864965126),
            ResourceStrings.GetString(-1864965142), ResourceStrings.GetString(-1864970228), ResourceStrings.GetString(-1864965175), ResourceStrings.GetString(-1864964050), ResourceStrings.GetString(-1864970118), ResourceStrings.GetString(-1864965609), ResourceStrings.GetString(-1864970136), ResourceStrings.GetString(-1864965552),
            ResourceStrings.GetString(-1864970161), ResourceStrings.GetString(-1864965444), ResourceStrings.GetString(-1864965462), ResourceStrings.GetString(-1864970051), ResourceStrings.GetString(-1864970069), ResourceStrings.GetString(-1864970087), ResourceStrings.GetString(-1864969993), ResourceStrings.GetString(-1864965439),
            ResourceStrings.GetString(-1864965840), ResourceStrings.GetString(-1864965848), ResourceStrings.GetString(-1864965863), ResourceStrings.GetString(-1864965879), ResourceStrings.GetString(-1864970011), ResourceStrings.GetString(-1864965784), ResourceStrings.GetString(-1864962125), ResourceStrings.GetString(-1864970029),
            ResourceStrings.GetString(-1864965706), ResourceStrings.GetString(-1864970047), ResourceStrings.GetString(-1864965633), ResourceStrings.GetString(-1864965651), ResourceStrings.GetString(-1864965669), ResourceStrings.GetString(-1864965687), ResourceStrings.GetString(-1864968392), ResourceStrings.GetString(-1864966116),
            ResourceStrings.GetString(-1864968419), ResourceStrings.GetString(-1864966057), ResourceStrings.GetString(-1864966067), ResourceStrings.GetString(-1864965982), ResourceStrings.GetString(-1864966009), ResourceStrings.GetString(-1864965892), ResourceStrings.GetString(-1864965935), ResourceStrings.GetString(-1864965950),
            ResourceStrings.GetString(-1864964300), ResourceStrings.GetString(-1864964308), ResourceStrings.GetString(-1864964323), ResourceStrings.GetString(-1864964339), ResourceStrings.GetString(-1864968334), ResourceStrings.GetString(-1864964244), ResourceStrings.GetString(-1864964260), ResourceStrings.GetString(-1864968352),
            ResourceStrings.GetString(-1864964165), ResourceStrings.GetString(-1864968354), ResourceStrings.GetString(-1864964124), ResourceStrings.GetString(-1864964142), ResourceStrings.GetString(-1864964159), ResourceStrings.GetString(-1864968267), ResourceStrings.GetString(-1864968285), ResourceStrings.GetString(-1864968303),
            ResourceStrings.GetString(-1864968305), ResourceStrings.GetString(-1864968195), ResourceStrings.GetString(-1864964523), ResourceStrings.GetString(-1864964540), ResourceStrings.GetString(-1864964420), ResourceStrings.GetString(-1864964435), ResourceStrings.GetString(-1864964451), ResourceStrings.GetString(-1864968213),
            ResourceStrings.GetString(-1864964356), ResourceStrings.GetString(-1864964372), ResourceStrings.GetString(-1864968231), ResourceStrings.GetString(-1864964405), ResourceStrings.GetString(-1864968649), ResourceStrings.GetString(-1864964748), ResourceStrings.GetString(-1864964767), ResourceStrings.GetString(-1864964770),
            ResourceStrings.GetString(-1864964789), ResourceStrings.GetString(-1864964680), ResourceStrings.GetString(-1864968658), ResourceStrings.GetString(-1864964621), ResourceStrings.GetString(-1864968701), ResourceStrings.GetString(-1864964658), ResourceStrings.GetString(-1864965086), ResourceStrings.GetString(-1864965114),
            ResourceStrings.GetString(-1864964998), ResourceStrings.GetString(-1864965026), ResourceStrings.GetString(-1864965043), ResourceStrings.GetString(-1864964931), ResourceStrings.GetString(-1864964972), ResourceStrings.GetString(-1864964988), ResourceStrings.GetString(-1864964877), ResourceStrings.GetString(-1864964893),
            ResourceStrings.GetString(-1864964912), ResourceStrings.GetString(-1864964913), ResourceStrings.GetString(-1864967361), ResourceStrings.GetString(-1864967380), ResourceStrings.GetString(-1864967302), ResourceStrings.GetString(-1864967344), ResourceStrings.GetString(-1864967348), ResourceStrings.GetString(-1864967239),
            ResourceStrings.GetString(-1864967275), ResourceStrings.GetString(-1864967293), ResourceStrings.GetString(-1864967184), ResourceStrings.GetString(-1864967187), ResourceStrings.GetString(-1864967206), ResourceStrings.GetString(-1864967625), ResourceStrings.GetString(-1864967643), ResourceStrings.GetString(-1864967652),
            ResourceStrings.GetString(-1864967668), ResourceStrings.GetString(-1864967557), ResourceStrings.GetString(-1864967573), ResourceStrings.GetString(-1864967592), ResourceStrings.GetString(-1864967497), ResourceStrings.GetString(-1864967513), ResourceStrings.GetString(-1864967532), ResourceStrings.GetString(-1864967454),
            ResourceStrings.GetString(-1864967464), ResourceStrings.GetString(-1864967884), ResourceStrings.GetString(-1864967904), ResourceStrings.GetString(-1864967908), ResourceStrings.GetString(-1864967928), ResourceStrings.GetString(-1864967828), ResourceStrings.GetString(-1864967871), ResourceStrings.GetString(-1864967771),
            ResourceStrings.GetString(-1864967782), ResourceStrings.GetString(-1864967683), ResourceStrings.GetString(-1864967728), ResourceStrings.GetString(-1864968141), ResourceStrings.GetString(-1864968170), ResourceStrings.GetString(-1864968187), ResourceStrings.GetString(-1864968075), ResourceStrings.GetString(-1864968084),
            ResourceStrings.GetString(-1864968100), ResourceStrings.GetString(-1864968117), ResourceStrings.GetString(-1864968005), ResourceStrings.GetString(-1864968024), ResourceStrings.GetString(-1864968057), ResourceStrings.GetString(-1864967945), ResourceStrings.GetString(-1864967964), ResourceStrings.GetString(-1864966350),
            ResourceStrings.GetString(-1864966360), ResourceStrings.GetString(-1864966396), ResourceStrings.GetString(-1864966286), ResourceStrings.GetString(-1864966290), ResourceStrings.GetString(-1864966309), ResourceStrings.GetString(-1864966328), ResourceStrings.GetString(-1864966235), ResourceStrings.GetString(-1864966254),
            ResourceStrings.GetString(-1864966257), ResourceStrings.GetString(-1864966147), ResourceStrings.GetString(-1864966188), ResourceStrings.GetString(-1864966204), ResourceStrings.GetString(-1864966605), ResourceStrings.GetString(-1864966621), ResourceStrings.GetString(-1864966640), ResourceStrings.GetString(-1864966641),
            ResourceStrings.GetString(-1864966529), ResourceStrings.GetString(-1864966548), ResourceStrings.GetString(-1864966470), ResourceStrings.GetString(-1864966512), ResourceStrings.GetString(-1864966516), ResourceStrings.GetString(-1864966408), ResourceStrings.GetString(-1864966444), ResourceStrings.GetString(-1864966464),
            ResourceStrings.GetString(-1864966875), ResourceStrings.GetString(-1864966887), ResourceStrings.GetString(-1864966786), ResourceStrings.GetString(-1864966830), ResourceStrings.GetString(-1864966731), ResourceStrings.GetString(-1864966744), ResourceStrings.GetString(-1864966773)
        },
        [GemBox.Document.Drawing.ShapeType.RightArrow] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864968584), ResourceStrings.GetString(-1864968594), ResourceStrings.GetString(-1864968620), ResourceStrings.GetString(-1864968636), ResourceStrings.GetString(-1864968525), ResourceStrings.GetString(-1864968531), ResourceStrings.GetString(-1864968547), ResourceStrings.GetString(-1864968457)
        },
        [GemBox.Document.Drawing.ShapeType.DownArrow] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864968584), ResourceStrings.GetString(-1864968594), ResourceStrings.GetString(-1864968620), ResourceStrings.GetString(-1864968636), ResourceStrings.GetString(-1864968525), ResourceStrings.GetString(-1864968531), ResourceStrings.GetString(-1864968547), ResourceStrings.GetString(-1864968457)
        },
        [GemBox.Document.Drawing.ShapeType.LeftArrow] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864968584), ResourceStrings.GetString(-1864968594), ResourceStrings.GetString(-1864968620), ResourceStrings.GetString(-1864968636), ResourceStrings.GetString(-1864968525), ResourceStrings.GetString(-1864968531), ResourceStrings.GetString(-1864968547), ResourceStrings.GetString(-1864968457)
        },
        [GemBox.Document.Drawing.ShapeType.UpArrow] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864968584), ResourceStrings.GetString(-1864968594), ResourceStrings.GetString(-1864968620), ResourceStrings.GetString(-1864968636), ResourceStrings.GetString(-1864968525), ResourceStrings.GetString(-1864968531), ResourceStrings.GetString(-1864968547), ResourceStrings.GetString(-1864968457)
        },
        [GemBox.Document.Drawing.ShapeType.LeftRightArrow] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968473), ResourceStrings.GetString(-1864968471), ResourceStrings.GetString(-1864968487),
            ResourceStrings.GetString(-1864968503), ResourceStrings.GetString(-1864968901), ResourceStrings.GetString(-1864968917), ResourceStrings.GetString(-1864963045), ResourceStrings.GetString(-1864963070), ResourceStrings.GetString(-1864968953), ResourceStrings.GetString(-1864968836), ResourceStrings.GetString(-1864968853),
            ResourceStrings.GetString(-1864969765), ResourceStrings.GetString(-1864968895), ResourceStrings.GetString(-1864968784), ResourceStrings.GetString(-1864968792), ResourceStrings.GetString(-1864968826)
        },
        [GemBox.Document.Drawing.ShapeType.UpDownArrow] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968473), ResourceStrings.GetString(-1864968471), ResourceStrings.GetString(-1864968487),
            ResourceStrings.GetString(-1864968503), ResourceStrings.GetString(-1864968901), ResourceStrings.GetString(-1864968917), ResourceStrings.GetString(-1864963045), ResourceStrings.GetString(-1864963070), ResourceStrings.GetString(-1864968953), ResourceStrings.GetString(-1864968716), ResourceStrings.GetString(-1864968733),
            ResourceStrings.GetString(-1864968743), ResourceStrings.GetString(-1864968760), ResourceStrings.GetString(-1864969177), ResourceStrings.GetString(-1864968792), ResourceStrings.GetString(-1864968826)
        },
        [GemBox.Document.Drawing.ShapeType.RectangularCallout] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864969185), ResourceStrings.GetString(-1864969201), ResourceStrings.GetString(-1864969089), ResourceStrings.GetString(-1864969111), ResourceStrings.GetString(-1864969152), ResourceStrings.GetString(-1864969030), ResourceStrings.GetString(-1864969072), ResourceStrings.GetString(-1864968969),
            ResourceStrings.GetString(-1864968979), ResourceStrings.GetString(-1864969021), ResourceStrings.GetString(-1864971463), ResourceStrings.GetString(-1864971489), ResourceStrings.GetString(-1864971403), ResourceStrings.GetString(-1864971413), ResourceStrings.GetString(-1864971454), ResourceStrings.GetString(-1864971336),
            ResourceStrings.GetString(-1864971374), ResourceStrings.GetString(-1864971383), ResourceStrings.GetString(-1864971293), ResourceStrings.GetString(-1864971300), ResourceStrings.GetString(-1864971724), ResourceStrings.GetString(-1864971740), ResourceStrings.GetString(-1864971756), ResourceStrings.GetString(-1864971774),
            ResourceStrings.GetString(-1864971653), ResourceStrings.GetString(-1864971693), ResourceStrings.GetString(-1864971709), ResourceStrings.GetString(-1864971590), ResourceStrings.GetString(-1864971630), ResourceStrings.GetString(-1864971648), ResourceStrings.GetString(-1864971545), ResourceStrings.GetString(-1864971553),
            ResourceStrings.GetString(-1864971569), ResourceStrings.GetString(-1864971653), ResourceStrings.GetString(-1864971994), ResourceStrings.GetString(-1864971300), ResourceStrings.GetString(-1864972003), ResourceStrings.GetString(-1864971545), ResourceStrings.GetString(-1864971914), ResourceStrings.GetString(-1864971590),
            ResourceStrings.GetString(-1864968594), ResourceStrings.GetString(-1864968584)
        },
        [GemBox.Document.Drawing.ShapeType.RoundedRectangularCallout] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864969185), ResourceStrings.GetString(-1864969201), ResourceStrings.GetString(-1864969089), ResourceStrings.GetString(-1864969111), ResourceStrings.GetString(-1864969152), ResourceStrings.GetString(-1864969030), ResourceStrings.GetString(-1864969072), ResourceStrings.GetString(-1864968969),
            ResourceStrings.GetString(-1864968979), ResourceStrings.GetString(-1864969021), ResourceStrings.GetString(-1864971463), ResourceStrings.GetString(-1864971489), ResourceStrings.GetString(-1864971403), ResourceStrings.GetString(-1864971413), ResourceStrings.GetString(-1864971454), ResourceStrings.GetString(-1864971336),
            ResourceStrings.GetString(-1864971374), ResourceStrings.GetString(-1864971383), ResourceStrings.GetString(-1864971293), ResourceStrings.GetString(-1864971300), ResourceStrings.GetString(-1864971724), ResourceStrings.GetString(-1864971740), ResourceStrings.GetString(-1864971756), ResourceStrings.GetString(-1864971774),
            ResourceStrings.GetString(-1864971653), ResourceStrings.GetString(-1864971693), ResourceStrings.GetString(-1864971709), ResourceStrings.GetString(-1864971590), ResourceStrings.GetString(-1864971630), ResourceStrings.GetString(-1864971648), ResourceStrings.GetString(-1864971545), ResourceStrings.GetString(-1864971553),
            ResourceStrings.GetString(-1864971569), ResourceStrings.GetString(-1864971653), ResourceStrings.GetString(-1864971994), ResourceStrings.GetString(-1864971300), ResourceStrings.GetString(-1864972003), ResourceStrings.GetString(-1864971545), ResourceStrings.GetString(-1864971914), ResourceStrings.GetString(-1864971590),
            ResourceStrings.GetString(-1864968594), ResourceStrings.GetString(-1864968584)
        },
        [GemBox.Document.Drawing.ShapeType.OvalCallout] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864969185), ResourceStrings.GetString(-1864969201), ResourceStrings.GetString(-1864971921), ResourceStrings.GetString(-1864971937), ResourceStrings.GetString(-1864971953), ResourceStrings.GetString(-1864971841), ResourceStrings.GetString(-1864971858), ResourceStrings.GetString(-1864971875),
            ResourceStrings.GetString(-1864971779), ResourceStrings.GetString(-1864971793), ResourceStrings.GetString(-1864971823), ResourceStrings.GetString(-1864972238), ResourceStrings.GetString(-1864972269), ResourceStrings.GetString(-1864972287), ResourceStrings.GetString(-1864972161), ResourceStrings.GetString(-1864972202),
            ResourceStrings.GetString(-1864972211), ResourceStrings.GetString(-1864972114), ResourceStrings.GetString(-1864972145), ResourceStrings.GetString(-1864972035), ResourceStrings.GetString(-1864972053), ResourceStrings.GetString(-1864972084), ResourceStrings.GetString(-1864970451), ResourceStrings.GetString(-1864970469)
        },
        [GemBox.Document.Drawing.ShapeType.PentagonArrow] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968473), ResourceStrings.GetString(-1864968471), ResourceStrings.GetString(-1864968487),
            ResourceStrings.GetString(-1864968917), ResourceStrings.GetString(-1864963045), ResourceStrings.GetString(-1864970487), ResourceStrings.GetString(-1864970400), ResourceStrings.GetString(-1864970401), ResourceStrings.GetString(-1864970424)
        },
        [GemBox.Document.Drawing.ShapeType.Trapezoid] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968473), ResourceStrings.GetString(-1864970311), ResourceStrings.GetString(-1864968471),
            ResourceStrings.GetString(-1864968487), ResourceStrings.GetString(-1864970325), ResourceStrings.GetString(-1864970339), ResourceStrings.GetString(-1864970359), ResourceStrings.GetString(-1864963045), ResourceStrings.GetString(-1864970272), ResourceStrings.GetString(-1864968953), ResourceStrings.GetString(-1864970299),
            ResourceStrings.GetString(-1864968836), ResourceStrings.GetString(-1864970700), ResourceStrings.GetString(-1864970708), ResourceStrings.GetString(-1864970748)
        },
        [GemBox.Document.Drawing.ShapeType.Parallelogram] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968473), ResourceStrings.GetString(-1864968471), ResourceStrings.GetString(-1864968487),
            ResourceStrings.GetString(-1864968503), ResourceStrings.GetString(-1864968901), ResourceStrings.GetString(-1864968917), ResourceStrings.GetString(-1864970637), ResourceStrings.GetString(-1864963045), ResourceStrings.GetString(-1864970272), ResourceStrings.GetString(-1864968953), ResourceStrings.GetString(-1864968836),
            ResourceStrings.GetString(-1864970299), ResourceStrings.GetString(-1864970647), ResourceStrings.GetString(-1864970748), ResourceStrings.GetString(-1864970662), ResourceStrings.GetString(-1864970572), ResourceStrings.GetString(-1864963391), ResourceStrings.GetString(-1864970578), ResourceStrings.GetString(-1864970595),
            ResourceStrings.GetString(-1864970612), ResourceStrings.GetString(-1864970501), ResourceStrings.GetString(-1864970540), ResourceStrings.GetString(-1864970535)
        },
        [GemBox.Document.Drawing.ShapeType.Diamond] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968473), ResourceStrings.GetString(-1864970552), ResourceStrings.GetString(-1864968471),
            ResourceStrings.GetString(-1864968487), ResourceStrings.GetString(-1864970950), ResourceStrings.GetString(-1864970325), ResourceStrings.GetString(-1864970964), ResourceStrings.GetString(-1864970980), ResourceStrings.GetString(-1864970998)
        },
        [GemBox.Document.Drawing.ShapeType.RightTriangle] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968473), ResourceStrings.GetString(-1864968471), ResourceStrings.GetString(-1864968487),
            ResourceStrings.GetString(-1864968503), ResourceStrings.GetString(-1864970888), ResourceStrings.GetString(-1864968901), ResourceStrings.GetString(-1864970903), ResourceStrings.GetString(-1864970938), ResourceStrings.GetString(-1864970829)
        },
        [GemBox.Document.Drawing.ShapeType.IsoscelesTriangle] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968473), ResourceStrings.GetString(-1864968471), ResourceStrings.GetString(-1864968487),
            ResourceStrings.GetString(-1864968503), ResourceStrings.GetString(-1864963045), ResourceStrings.GetString(-1864970833), ResourceStrings.GetString(-1864970874), ResourceStrings.GetString(-1864970755)
        },
        [GemBox.Document.Drawing.ShapeType.SnipSingleCornerRectangle] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968487), ResourceStrings.GetString(-1864970772), ResourceStrings.GetString(-1864963045),
            ResourceStrings.GetString(-1864970792), ResourceStrings.GetString(-1864971201), ResourceStrings.GetString(-1864970950), ResourceStrings.GetString(-1864971217)
        },
        [GemBox.Document.Drawing.ShapeType.SnipSameSideCornerRectangle] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968487), ResourceStrings.GetString(-1864970772), ResourceStrings.GetString(-1864963045),
            ResourceStrings.GetString(-1864963070), ResourceStrings.GetString(-1864970792), ResourceStrings.GetString(-1864971239), ResourceStrings.GetString(-1864971255), ResourceStrings.GetString(-1864971168), ResourceStrings.GetString(-1864971169), ResourceStrings.GetString(-1864971186), ResourceStrings.GetString(-1864971075),
            ResourceStrings.GetString(-1864971117), ResourceStrings.GetString(-1864971132), ResourceStrings.GetString(-1864963581), ResourceStrings.GetString(-1864971021)
        },
        [GemBox.Document.Drawing.ShapeType.SnipDiagonalCornerRectangle] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968487), ResourceStrings.GetString(-1864970772), ResourceStrings.GetString(-1864963045),
            ResourceStrings.GetString(-1864963070), ResourceStrings.GetString(-1864970792), ResourceStrings.GetString(-1864971239), ResourceStrings.GetString(-1864971028), ResourceStrings.GetString(-1864971255), ResourceStrings.GetString(-1864971044), ResourceStrings.GetString(-1864971061), ResourceStrings.GetString(-1864973510),
            ResourceStrings.GetString(-1864973527), ResourceStrings.GetString(-1864970647), ResourceStrings.GetString(-1864970748), ResourceStrings.GetString(-1864973553)
        },
        [GemBox.Document.Drawing.ShapeType.Pentagon] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864963090), ResourceStrings.GetString(-1864963105), ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963135), ResourceStrings.GetString(-1864963535),
            ResourceStrings.GetString(-1864963549), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864963581), ResourceStrings.GetString(-1864963467), ResourceStrings.GetString(-1864963484), ResourceStrings.GetString(-1864973442), ResourceStrings.GetString(-1864973485), ResourceStrings.GetString(-1864973495),
            ResourceStrings.GetString(-1864973393), ResourceStrings.GetString(-1864973413), ResourceStrings.GetString(-1864973325), ResourceStrings.GetString(-1864973340), ResourceStrings.GetString(-1864963376), ResourceStrings.GetString(-1864973356), ResourceStrings.GetString(-1864973374), ResourceStrings.GetString(-1864973763),
            ResourceStrings.GetString(-1864973803), ResourceStrings.GetString(-1864973818), ResourceStrings.GetString(-1864973706), ResourceStrings.GetString(-1864973721), ResourceStrings.GetString(-1864973739), ResourceStrings.GetString(-1864973755), ResourceStrings.GetString(-1864973642), ResourceStrings.GetString(-1864973660),
            ResourceStrings.GetString(-1864965142), ResourceStrings.GetString(-1864973676), ResourceStrings.GetString(-1864973694), ResourceStrings.GetString(-1864973584), ResourceStrings.GetString(-1864973586), ResourceStrings.GetString(-1864973604), ResourceStrings.GetString(-1864973622), ResourceStrings.GetString(-1864974024),
            ResourceStrings.GetString(-1864974058), ResourceStrings.GetString(-1864974067), ResourceStrings.GetString(-1864973968)
        },
        [GemBox.Document.Drawing.ShapeType.Hexagon] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1864963090), ResourceStrings.GetString(-1864963105), ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963135), ResourceStrings.GetString(-1864963535),
            ResourceStrings.GetString(-1864963549), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864973981), ResourceStrings.GetString(-1864963484), ResourceStrings.GetString(-1864973985), ResourceStrings.GetString(-1864963045), ResourceStrings.GetString(-1864973898), ResourceStrings.GetString(-1864973908),
            ResourceStrings.GetString(-1864973951), ResourceStrings.GetString(-1864973840), ResourceStrings.GetString(-1864973844), ResourceStrings.GetString(-1864973884), ResourceStrings.GetString(-1864974283), ResourceStrings.GetString(-1864974299), ResourceStrings.GetString(-1864974314), ResourceStrings.GetString(-1864974332),
            ResourceStrings.GetString(-1864974221), ResourceStrings.GetString(-1864974238), ResourceStrings.GetString(-1864974242), ResourceStrings.GetString(-1864974260), ResourceStrings.GetString(-1864974169), ResourceStrings.GetString(-1864974190), ResourceStrings.GetString(-1864974198), ResourceStrings.GetString(-1864974097),
            ResourceStrings.GetString(-1864974120), ResourceStrings.GetString(-1864972490), ResourceStrings.GetString(-1864972512), ResourceStrings.GetString(-1864972518), ResourceStrings.GetString(-1864969292), ResourceStrings.GetString(-1864972535)
        },
        [GemBox.Document.Drawing.ShapeType.Octagon] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968487), ResourceStrings.GetString(-1864970772), ResourceStrings.GetString(-1864963045),
            ResourceStrings.GetString(-1864970792), ResourceStrings.GetString(-1864971201), ResourceStrings.GetString(-1864972420), ResourceStrings.GetString(-1864970950), ResourceStrings.GetString(-1864971168), ResourceStrings.GetString(-1864971169)
        },
        [GemBox.Document.Drawing.ShapeType.FlowchartManualInput] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864972436), ResourceStrings.GetString(-1864972450), ResourceStrings.GetString(-1864968487),
            ResourceStrings.GetString(-1864968503), ResourceStrings.GetString(-1864972465), ResourceStrings.GetString(-1864968901), ResourceStrings.GetString(-1864972367), ResourceStrings.GetString(-1864972384), ResourceStrings.GetString(-1864972400), ResourceStrings.GetString(-1864972416), ResourceStrings.GetString(-1864972304),
            ResourceStrings.GetString(-1864972320)
        },
        [GemBox.Document.Drawing.ShapeType.FlowchartProcess] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968487), ResourceStrings.GetString(-1864972336), ResourceStrings.GetString(-1864972346),
            ResourceStrings.GetString(-1864972340), ResourceStrings.GetString(-1864972740), ResourceStrings.GetString(-1864972756), ResourceStrings.GetString(-1864972772)
        },
        [GemBox.Document.Drawing.ShapeType.FlowchartDecision] = new System.Collections.Generic.List<string>()
        {
            ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1864963565), ResourceStrings.GetString(-1864968473), ResourceStrings.GetString(-1864970552), ResourceStrings.GetString(-1864968487),
            ResourceStrings.GetString(-1864968503), ResourceStrings.GetString(-1864972788), ResourceStrings.GetString(-1864972674), ResourceStrings.GetString(-1864970998), ResourceStrings.GetString(-1864972692), ResourceStrings.GetString(-1864972708), ResourceStrings.GetString(-1864972384), ResourceStrings.GetString(-1864972725)
        }
    };

    /// <summary>
    /// Gives callers the whole table rather than one shape's list, so they choose how to handle a
    /// missing key. The indexer throws KeyNotFoundException for a ShapeType not listed here, such
    /// as a plain rectangle, while TryGetValue returns false. No ResourceStrings lookup happens
    /// here: the strings were resolved when the field was built, so repeated calls cost only a
    /// field read.
    /// </summary>
    public static System.Collections.Generic.Dictionary<GemBox.Document.Drawing.ShapeType, System.Collections.Generic.List<string>> GetShapeStrings()
    {
        // Returns the shared instance itself, not a copy. Any entry a caller adds, removes or
        // edits in the dictionary or in one of its lists is seen by every later caller for the
        // rest of the process, because the field is initialized only once.
        return shapeStrings;
    }
}
