namespace IAStorUI.L10N {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class IAStorUI {
        private static global::System.Resources.ResourceManager resourceMan;

        internal IAStorUI() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("IAStorUI.L10N.IAStorUI", typeof(IAStorUI).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string U_1_0_1 {
            get {
                return ResourceManager.GetString("U_1_0_1", Culture);
            }
        }

        public static string U_1_0_167 {
            get {
                return ResourceManager.GetString("U_1_0_167", Culture);
            }
        }

        public static string U_1_0_168 {
            get {
                return ResourceManager.GetString("U_1_0_168", Culture);
            }
        }

        public static string U_1_0_169 {
            get {
                return ResourceManager.GetString("U_1_0_169", Culture);
            }
        }

        public static string U_1_0_171 {
            get {
                return ResourceManager.GetString("U_1_0_171", Culture);
            }
        }

        public static string U_1_0_172 {
            get {
                return ResourceManager.GetString("U_1_0_172", Culture);
            }
        }

        public static string U_1_0_365 {
            get {
                return ResourceManager.GetString("U_1_0_365", Culture);
            }
        }

        public static string U_1_0_390 {
            get {
                return ResourceManager.GetString("U_1_0_390", Culture);
            }
        }

        public static string U_1_0_510 {
            get {
                return ResourceManager.GetString("U_1_0_510", Culture);
            }
        }

        public static string U_1_0_511 {
            get {
                return ResourceManager.GetString("U_1_0_511", Culture);
            }
        }

        public static string U_1_0_512 {
            get {
                return ResourceManager.GetString("U_1_0_512", Culture);
            }
        }

        public static string U_1_0_513 {
            get {
                return ResourceManager.GetString("U_1_0_513", Culture);
            }
        }

        public static string U_1_0_530 {
            get {
                return ResourceManager.GetString("U_1_0_530", Culture);
            }
        }

        public static string U_1_0_531 {
            get {
                return ResourceManager.GetString("U_1_0_531", Culture);
            }
        }

        public static string U_1_0_532 {
            get {
                return ResourceManager.GetString("U_1_0_532", Culture);
            }
        }

        public static string U_1_0_534 {
            get {
                return ResourceManager.GetString("U_1_0_534", Culture);
            }
        }

        public static string U_1_0_535 {
            get {
                return ResourceManager.GetString("U_1_0_535", Culture);
            }
        }

        public static string U_9_5_250 {
            get {
                return ResourceManager.GetString("U_9_5_250", Culture);
            }
        }

        public static string U_11_5_4 {
            get {
                return ResourceManager.GetString("U_11_5_4", Culture);
            }
        }

        public static string U_20_0_1 {
            get {
                return ResourceManager.GetString("U_20_0_1", Culture);
            }
        }

        public static string U_20_0_2 {
            get {
                return ResourceManager.GetString("U_20_0_2", Culture);
            }
        }

        public static string U_20_0_3 {
            get {
                return ResourceManager.GetString("U_20_0_3", Culture);
            }
        }

        public static string U_20_0_4 {
            get {
                return ResourceManager.GetString("U_20_0_4", Culture);
            }
        }

        public static string U_20_0_5 {
            get {
                return ResourceManager.GetString("U_20_0_5", Culture);
            }
        }

        public static string U_20_0_6 {
            get {
                return ResourceManager.GetString("U_20_0_6", Culture);
            }
        }

        public static string U_20_0_7 {
            get {
                return ResourceManager.GetString("U_20_0_7", Culture);
            }
        }

        public static string U_20_0_8 {
            get {
                return ResourceManager.GetString("U_20_0_8", Culture);
            }
        }

        public static string U_20_0_9 {
            get {
                return ResourceManager.GetString("U_20_0_9", Culture);
            }
        }

        public static string U_20_0_10 {
            get {
                return ResourceManager.GetString("U_20_0_10", Culture);
            }
        }

        public static string U_20_0_11 {
            get {
                return ResourceManager.GetString("U_20_0_11", Culture);
            }
        }

        public static string U_20_0_12 {
            get {
                return ResourceManager.GetString("U_20_0_12", Culture);
            }
        }

        public static string U_20_0_13 {
            get {
                return ResourceManager.GetString("U_20_0_13", Culture);
            }
        }

        public static string U_20_0_14 {
            get {
                return ResourceManager.GetString("U_20_0_14", Culture);
            }
        }

        public static string U_20_0_15 {
            get {
                return ResourceManager.GetString("U_20_0_15", Culture);
            }
        }

        public static string U_20_0_16 {
            get {
                return ResourceManager.GetString("U_20_0_16", Culture);
            }
        }

        public static string U_20_0_17 {
            get {
                return ResourceManager.GetString("U_20_0_17", Culture);
            }
        }

        public static string U_20_0_18 {
            get {
                return ResourceManager.GetString("U_20_0_18", Culture);
            }
        }

        public static string U_20_0_19 {
            get {
                return ResourceManager.GetString("U_20_0_19", Culture);
            }
        }

        public static string U_20_0_20 {
            get {
                return ResourceManager.GetString("U_20_0_20", Culture);
            }
        }

        public static string U_20_0_21 {
            get {
                return ResourceManager.GetString("U_20_0_21", Culture);
            }
        }

        public static string U_20_0_22 {
            get {
                return ResourceManager.GetString("U_20_0_22", Culture);
            }
        }

        public static string U_20_0_23 {
            get {
                return ResourceManager.GetString("U_20_0_23", Culture);
            }
        }

        public static string U_20_0_24 {
            get {
                return ResourceManager.GetString("U_20_0_24", Culture);
            }
        }

        public static string U_20_0_25 {
            get {
                return ResourceManager.GetString("U_20_0_25", Culture);
            }
        }

        public static string U_20_0_26 {
            get {
                return ResourceManager.GetString("U_20_0_26", Culture);
            }
        }

        public static string U_20_0_27 {
            get {
                return ResourceManager.GetString("U_20_0_27", Culture);
            }
        }

        public static string U_20_0_28 {
            get {
                return ResourceManager.GetString("U_20_0_28", Culture);
            }
        }

        public static string U_20_0_29 {
            get {
                return ResourceManager.GetString("U_20_0_29", Culture);
            }
        }
    }
}
