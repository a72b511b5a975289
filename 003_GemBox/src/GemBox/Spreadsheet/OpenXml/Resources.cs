#pragma warning disable

namespace GemBox.Spreadsheet.OpenXml {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal  class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager(Class15.smethod_0(-1943032101), typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AppDocPropsDefaultContent {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032082), resourceCulture);
            }
        }

        internal static string AppDocPropsNamespaceDeclaration {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032178), resourceCulture);
            }
        }

        internal static string CoreDocPropsDefaultContent {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032152), resourceCulture);
            }
        }

        internal static string CoreDocPropsNamespaceDeclaration {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032503), resourceCulture);
            }
        }

        internal static string CustomDocPropsNamespaceDeclaration {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032480), resourceCulture);
            }
        }

        internal static string presetCellStyles {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032551), resourceCulture);
            }
        }

        internal static string ThemePartContent {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032544), resourceCulture);
            }
        }

        internal static string VmlDrawingDefaultCommentShape {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032373), resourceCulture);
            }
        }

        internal static string VmlDrawingHFShapeLayout {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032345), resourceCulture);
            }
        }

        internal static string VmlDrawingHFShapeType {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032439), resourceCulture);
            }
        }

        internal static string VmlDrawingShapeLayout {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032403), resourceCulture);
            }
        }

        internal static string VmlDrawingShapeType {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032399), resourceCulture);
            }
        }

        internal static string WorkbookDefaultFileVersion {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032745), resourceCulture);
            }
        }

        internal static string WorkbookNamespaceDeclaration {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032716), resourceCulture);
            }
        }

        internal static string WorksheetNamespaceDeclaration {
            get {
                return ResourceManager.GetString(Class15.smethod_0(-1943032813), resourceCulture);
            }
        }
    }
}
