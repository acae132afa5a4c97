/*
 * Code-behind for the page shown when a process completes, built from a resolved view model and
 * the ProcessCompleted page type.
 */
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DortaVan.Helpers;
using DortaVan.Models;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessCompletedPage : BasePage
    {
        /// <summary>
        /// The view model is resolved before the constructor body runs, so BasePage receives it
        /// alongside the page type.
        /// </summary>
        public ProcessCompletedPage() : base(DependencyResolver.Resolve<ProcessCompletedPageViewModel>(), PageType.ProcessCompleted)
        {
            InitializeComponent();
        }
    }
}
