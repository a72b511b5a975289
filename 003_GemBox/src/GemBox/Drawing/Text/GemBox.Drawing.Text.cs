/*
 * Declares a contract for objects that expose a WPF font package.
 */
namespace GemBox.Drawing.Text {
    using GemBox.Drawing.Text.Fonts;

    internal interface IWpfFontPackageProvider {

        // Public properties.
        WpfFontPackage FontPackage {
            get;
        }
    }
}
