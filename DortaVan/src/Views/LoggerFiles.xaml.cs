/*
 * A XAML page that gets its view model from DependencyResolver and passes it, tagged as the
 * logger-files page type, to BasePage.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
     [XamlCompilation(XamlCompilationOptions.Compile)]
     public partial class LoggerFilesPage : BasePage
     {
          public LoggerFilesPage() : base(DependencyResolver.Resolve<LoggerFilesPageViewModel>(), PageType.LoggerFiles)
          {
               // Builds the XAML-declared controls, after the base constructor has already
               // received the view model.
               InitializeComponent();
          }
     }
}
