using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Security {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class RecoveredPasswordPage : global::Xamarin.Forms.ContentPage {
        
        public RecoveredPasswordPage() {
            this.InitializeComponent();
        }
    }
}
