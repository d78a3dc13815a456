#pragma warning disable 1591

using Android.Runtime;

namespace DRALETO.Mobile.Droid {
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
            
            // aapt resource value: 0x7f040000
            public const int abc_action_bar_embed_tabs = 2130968576;
            
            // aapt resource value: 0x7f040001
            public const int abc_config_actionMenuItemAllCaps = 2130968577;
            
            // aapt resource value: 0x7f040002
            public const int config_materialPreferenceIconSpaceReserved = 2130968578;
            
            // aapt resource value: 0x7f040003
            public const int is_tablet = 2130968579;
            
            // aapt resource value: 0x7f040004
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
            public const int ic_stat_clock_solid = 2131230720;
            
            // aapt resource value: 0x7f080001
            public const int itembgsel = 2131230721;
            
            // aapt resource value: 0x7f080002
            public const int splashsmall = 2131230722;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Layout {
            
            // aapt resource value: 0x7f0b0000
            public const int Tabbar = 2131427328;
            
            // aapt resource value: 0x7f0b0001
            public const int Toolbar = 2131427329;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
    }
}
#pragma warning restore 1591
