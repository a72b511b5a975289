// Namespaces the files of this part use without naming them in a using directive.
global using DE_Pdf;
global using External.Rendering.DocumentObjectModel;
global using External.Svg;
global using External.Svg.Css;
global using External.Svg.Painting;
global using External.Svg.Transforms;
global using External.Wmf;
global using GemBox.Binary;
global using GemBox.Collections;
global using GemBox.Drawing.Imaging;
global using GemBox.Drawing.Text;
global using GemBox.DrawingML;
global using GemBox.Pdf;
global using GemBox.Pdf.Actions;
global using GemBox.Pdf.Annotations;
global using GemBox.Pdf.Content;
global using GemBox.Pdf.Content.Marked;
global using GemBox.Pdf.Content.Patterns;
global using GemBox.Pdf.Content.Text;
global using GemBox.Pdf.External.Svg;
global using GemBox.Pdf.External.Svg.CssSelector;
global using GemBox.Pdf.External.Svg.DataTypes;
global using GemBox.Pdf.External.Svg.ExCSS;
global using GemBox.Pdf.Filters;
global using GemBox.Pdf.Forms;
global using GemBox.Pdf.Functions;
global using GemBox.Pdf.Objects;
global using GemBox.Pdf.Portfolios;
global using GemBox.Pdf.Security;
global using GemBox.Pdf.Text;
global using GemBox.Xml;

// Declared here too, so the directives above hold while some of these namespaces have no file in the build.
namespace DE_Pdf { }
namespace External.Rendering.DocumentObjectModel { }
namespace External.Svg { }
namespace External.Svg.Css { }
namespace External.Svg.Painting { }
namespace External.Svg.Transforms { }
namespace External.Wmf { }
namespace GemBox.Binary { }
namespace GemBox.Collections { }
namespace GemBox.Drawing.Imaging { }
namespace GemBox.Drawing.Text { }
namespace GemBox.DrawingML { }
namespace GemBox.Pdf { }
namespace GemBox.Pdf.Actions { }
namespace GemBox.Pdf.Annotations { }
namespace GemBox.Pdf.Content { }
namespace GemBox.Pdf.Content.Marked { }
namespace GemBox.Pdf.Content.Patterns { }
namespace GemBox.Pdf.Content.Text { }
namespace GemBox.Pdf.External.Svg { }
namespace GemBox.Pdf.External.Svg.CssSelector { }
namespace GemBox.Pdf.External.Svg.DataTypes { }
namespace GemBox.Pdf.External.Svg.ExCSS { }
namespace GemBox.Pdf.Filters { }
namespace GemBox.Pdf.Forms { }
namespace GemBox.Pdf.Functions { }
namespace GemBox.Pdf.Objects { }
namespace GemBox.Pdf.Portfolios { }
namespace GemBox.Pdf.Security { }
namespace GemBox.Pdf.Text { }
namespace GemBox.Xml { }
