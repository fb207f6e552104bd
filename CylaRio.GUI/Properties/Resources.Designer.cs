namespace CylaRio.GUI.Properties {
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Die Bilder und Symbole aus Resources.resx (Platzhalter).
    /// </summary>
    internal class Resources {

        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("CylaRio.GUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap pb_splash {
            get {
                return (Bitmap)ResourceManager.GetObject("pb_splash", Culture);
            }
        }

        internal static Icon pb_logo_64_64 {
            get {
                return (Icon)ResourceManager.GetObject("pb_logo_64_64", Culture);
            }
        }

        internal static Icon pb_logo_grey_64_64 {
            get {
                return (Icon)ResourceManager.GetObject("pb_logo_grey_64_64", Culture);
            }
        }
    }
}
