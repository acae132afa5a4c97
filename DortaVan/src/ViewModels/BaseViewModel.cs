using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using NLog;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// Property change notification for every view model, and a logger named after the concrete type.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        // Qualified: inside DortaVan.ViewModels the name Logger is the namespace DortaVan.ViewModels.Logger.
        protected NLog.ILogger Logger => LogManager.GetLogger(GetType().FullName);

        /// <summary>
        /// Stores the value and raises PropertyChanged, only when it differs from the stored one.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// A null name tells bindings that every property may have changed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
