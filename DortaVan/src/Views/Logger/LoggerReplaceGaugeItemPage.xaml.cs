/*
 * A Xamarin.Forms page whose base receives a container-resolved view model and page type before
 * the compiled XAML layout loads.
 */
using System;
using DortaVan.Helpers;
using DortaVan.ViewModels.Logger;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class LoggerReplaceGaugeItemPage : BasePage
  {
    /// <summary>
    /// The CS0618 suppression covers only the obsolete page-type argument.
    /// </summary>
    public LoggerReplaceGaugeItemPage()
        : base(DependencyResolver.Resolve<LoggerReplaceGaugeItemPageViewModel>(),
#pragma warning disable CS0618 // Type or member is obsolete
            Models.PageType.LoggerReplaceGaugeItem)
#pragma warning restore CS0618 // Type or member is obsolete
    {
      // This runs after the base constructor has received the view model.
      InitializeComponent();
    }
  }
}
