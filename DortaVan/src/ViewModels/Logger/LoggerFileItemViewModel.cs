/*
 * Represents one log file in the file list, with the file name kept as the item's Option. Rename
 * and delete go through the logger file service that the caller passes in, scoped by the given
 * VIN. Share runs the delegate supplied at construction rather than acting on this item alone.
 */
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Exporters;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerFileItemViewModel : OptionalItemViewModel
    {
        private readonly Func<Task> _shareFunc;
        public ICommand ShareCommand { get; }
        public ICommand CheckedCommand { get; }

        public LoggerFileItemViewModel(string fileName, Func<Task> shareFunc) : base(fileName)
        {
            ShareCommand = new TraceableCommand(Share, nameof(Share));
            CheckedCommand = new TraceableCommand(Checked, nameof(Checked));
            _shareFunc = shareFunc;
        }

        public async Task DeleteAsync(string vin, ILoggerFileService _loggerFileService)
        {
            await _loggerFileService.DeleteAsync(vin, Option);
        }

        public async Task RenameAsync(string vin, string text, ILoggerFileService _loggerFileService)
        {
            await _loggerFileService.RenameAsync(vin, Option, text);
            // Option changes only after the service rename has completed, so if that call throws,
            // the displayed name stays the old one.
            Option = text;
        }

        private void Checked()
        {
            IsChecked = !IsChecked;
        }


        private async void Share()
        {
            await _shareFunc();
        }
    }
}
