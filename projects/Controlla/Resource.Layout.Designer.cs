#pragma warning disable 1591

namespace Controlla.Droid {
    
    
    public partial class Resource {
        
        public partial class Layout {
            
            // aapt resource value: 0x7F0C0000
            public const int splash_screen = 2131492864;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
    }
}
#pragma warning restore 1591
