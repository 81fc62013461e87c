namespace IntelVisualDesign.L10N
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class IntelVisualDesign
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal IntelVisualDesign() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("IntelVisualDesign.L10N.IntelVisualDesign", typeof(IntelVisualDesign).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        ///   The direction of the text of this language: LeftToRight or RightToLeft.
        /// </summary>
        public static string FlowDirection {
            get {
                return ResourceManager.GetString("FlowDirection", Culture);
            }
        }
    }
}
