/*
 * Defines the logger files page, which gets its view model from the dependency resolver and passes
 * it to the base page with the LoggerFiles page type.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels.Logger;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerFilesPage : BasePage
    {
        public LoggerFilesPage() : base(DependencyResolver.Resolve<LoggerFilesPageViewModel>(), PageType.LoggerFiles)
        {
            // The base constructor has already run, so the view model is resolved before this
            // builds the compiled XAML layout.
            InitializeComponent();
        }
    }
}
