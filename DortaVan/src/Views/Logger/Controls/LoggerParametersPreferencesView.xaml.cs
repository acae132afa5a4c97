/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from its paired XAML, which the
 * attribute compiles at build time instead of parsing at run time.
 */
namespace DortaVan.Views.Logger.Controls {
    using System.Diagnostics.CodeAnalysis;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LoggerParametersPreferencesView : Xamarin.Forms.ContentView {
        
        /// <summary>
        /// Initializes an instance of the <see cref="DortaVan.Views.Logger.Controls.LoggerParametersPreferencesView"/> class.
        /// </summary>
        public LoggerParametersPreferencesView() {
            // Builds the child controls declared in the XAML; without this call the view would
            // show nothing.
            this.InitializeComponent();
        }
    }
}
