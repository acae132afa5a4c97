using System;
using System.Windows.Input;
using Xamarin.Essentials;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// Link command.
    /// </summary>
    public class LinkCommand : ICommand
    {
        /// <summary>
        /// The link.
        /// </summary>
        private readonly string _link;

        /// <summary>
        /// An <see cref="T:System.EventHandler" /> which is called when the <see cref="T:System.Windows.Input.ICommand" /> can execute or not to execute has changed.
        /// </summary>
        /// <returns>The can execute changed.</returns>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Gets the link.
        /// </summary>
        /// <value>
        /// The link.
        /// </value>
        public string Link => _link.Replace("mailto:", string.Empty);

        /// <summary>
        /// Initializes a new instance of the <see cref="DortaVan.ViewModels.LinkCommand"/> class.
        /// </summary>
        /// <param name="link">Link.</param>
        public LinkCommand(string link)
        {
            // Stored as given, keeping any "mailto:" prefix; only Link strips it for display.
            _link = link;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <returns><c>
        /// true
        /// </c> if this instance can execute the specified parameter; otherwise, <c>
        /// false
        /// </c>.</returns>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public bool CanExecute(object parameter)
        {
            // Always executable, so this class never raises CanExecuteChanged.
            return true;
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public async void Execute(object parameter)
        {
            // Opens the unstripped value so a "mailto:" scheme still reaches the system launcher
            // and picks the mail handler.
            await Launcher.OpenAsync(_link);
        }
    }
}
