/*
 * Preselects the view model's current version in the release, beta or alpha list once available
 * versions are published, and loads its release notes when they exist. The constructor hooks
 * binding-context changes, and each view model set attaches a PropertyChanged handler that reacts
 * only to AvailableVersions, with the loading page shown meanwhile.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DortaVan.Flasher.Download.Interfaces;
using DortaVan.Helpers;
using DortaVan.Localization;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using InputKitRadioButton = Plugin.InputKit.Shared.Controls.RadioButton;

namespace DortaVan.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StageVersionsPage : Views.BasePage
	{
		public StageVersionsPage()
		{
			InitializeComponent();

			// Subscribing to the event lets the handler attach whenever a view model is assigned
			// after construction.
			BindingContextChanged += StageVersionsPage_BindingContextChanged;
		}

		private void StageVersionsPage_BindingContextChanged(object sender, EventArgs e)
		{
			var vm = BindingContext as StageVersionsViewModel;
			if (vm != null)
			{
				vm.PropertyChanged += StageVersionsPage_PropertyChanged;
			}
		}

		private async void StageVersionsPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var vm = BindingContext as StageVersionsViewModel;
			if (vm == null) return;
			// Other property changes are ignored, so preselection happens only when the version
			// list is replaced.
			if (e.PropertyName != nameof(StageVersionsViewModel.AvailableVersions)) return;

			LoadingPage.Show();

			if (vm.CurrentVersion != null)
			{
				SetSelectedStage(vm.CurrentVersion);

				if (vm.CurrentVersion.ReleaseNotesAvailable)
				{
					await vm.GetReleaseNotesForVersion(vm.CurrentVersion.Info.FirmwareVersion);
				}
			}

			LoadingPage.Hide();
		}

		private void SetSelectedStage(AvailableStageVersionInfo info)
		{
			if (info.Info.StageType == "release")
			{
				// Selection is skipped while the list is unset or holds no
				// AvailableStageVersionInfo items.
				if (ReleaseList.ItemsSource != null && ReleaseList.ItemsSource.OfType<AvailableStageVersionInfo>().Any())
				{
					// Clearing first means re-selecting an already selected item still registers
					// as a change.
					ReleaseList.SelectedItem = null;
					ReleaseList.SelectedItem = info;
				}
			}
			else if(info.Info.StageType == "beta")
			{
				if (BetaList.ItemsSource != null && BetaList.ItemsSource.OfType<AvailableStageVersionInfo>().Any())
				{
					BetaList.SelectedItem = null;
					BetaList.SelectedItem = info;
				}
			}
			else if (info.Info.StageType == "alpha")
			{
				if (AlphaList.ItemsSource != null && AlphaList.ItemsSource.OfType<AvailableStageVersionInfo>().Any())
				{
					AlphaList.SelectedItem = null;
					AlphaList.SelectedItem = info;
				}
			}
		}
	}
}
