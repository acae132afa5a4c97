/*
 * Represents one saved log file, identified by its file name in Option, with commands to toggle
 * selection and to share. Delete and rename go through the supplied logger file service for the
 * given VIN. Renaming updates Option only after the service call completes, so an exception leaves
 * the old name in place.
 */
using DortaVan.Flasher.Services.CarLogger;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    public class LoggerFileItemViewModel : OptionalItemViewModel
    {
        private readonly Func<Task> _shareFunc;

        public ICommand ShareCommand { get; }
        public ICommand CheckedCommand { get; }

        public LoggerFileItemViewModel(string fileName, Func<Task> shareFunc) : base(fileName, null)
        {
            ShareCommand = new Command(Share);
            CheckedCommand = new Command(Checked);

            _shareFunc = shareFunc;
        }

        public async Task DeleteAsync(string vin, ILoggerFileService _loggerFileService)
        {
            await _loggerFileService.DeleteAsync(vin, Option);
        }

        public async Task RenameAsync(string vin, string text, ILoggerFileService _loggerFileService)
        {
            await _loggerFileService.RenameAsync(vin, Option, text);
        
            Option = text;
        }
        private void Checked()
        {
            IsChecked = !IsChecked;
        }

        /// <summary>
        /// The page passes its ShareAll here, so sharing from one row acts on every checked file,
        /// not only this one.
        /// </summary>
        private async void Share()
        {
            await _shareFunc.Invoke();
        }
    }
}
