#pragma warning disable 1591

namespace ObvaVex.Mobile {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "12.2.4.160")]
    public partial class Resource {
        public partial class Style {
            
            private Style() {
            }
        }
    }
}
#pragma warning restore 1591
