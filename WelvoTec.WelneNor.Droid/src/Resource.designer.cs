#pragma warning disable 1591

namespace WelvoTec.WelneNor.Droid {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
    public partial class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public partial class Attribute {
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public class Boolean {
            
            // aapt resource value: 0x7f030000
            public const int abc_action_bar_embed_tabs = 2130968576;
            
            // aapt resource value: 0x7f030001
            public const int abc_config_actionMenuItemAllCaps = 2130968577;
            
            // aapt resource value: 0x7f030002
            public const int config_materialPreferenceIconSpaceReserved = 2130968578;
            
            // aapt resource value: 0x7f030003
            public const int is_tablet = 2130968579;
            
            // aapt resource value: 0x7f030004
            public const int mtrl_btn_textappearance_all_caps = 2130968580;
            
            static Boolean() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Boolean() {
            }
        }
        
        public partial class Color {
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public partial class Drawable {
            
            // aapt resource value: 0x7f080000
            public const int ic_icon_notification = 2131230720;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Style {
            
            // aapt resource value: 0x7f120000
            public const int Theme_AT_WelneNor_Dark = 2131886080;
            
            // aapt resource value: 0x7f120001
            public const int Theme_AT_WelneNor_Light = 2131886081;
            
            // aapt resource value: 0x7f120002
            public const int TimePickerThemeOverride = 2131886082;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        public partial class Styleable {
            
            private Styleable() {
            }
        }
        
        public partial class Xml {
            
            // aapt resource value: 0x7f130000
            public const int image_share_filepaths = 2131951616;
            
            // aapt resource value: 0x7f130001
            public const int xamarin_essentials_fileprovider_file_paths = 2131951617;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
