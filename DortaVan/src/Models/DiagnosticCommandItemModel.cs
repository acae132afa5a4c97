/*
 * Mutable data for one diagnostic command entry: an icon, the command to run and its display
 * names.
 */
using System.Windows.Input;

namespace DortaVan.Models
{
    public class DiagnosticCommandItemModel
    {
        public string Icon { get; set; }
        public ICommand Command { get; set; }
        public string CommandName { get; set; }
        public string ActionName { get; set; }
    }
}
