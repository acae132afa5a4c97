/*
 * Declares a flasher command that takes custom option strings and gives them back.
 */
using System.Collections.Generic;

namespace DortaVan.Flasher.Commands.Diagnostics.Generic
{
    public interface IResetAdaptationCommand : IFlasherCommand
    {
        void Init(IEnumerable<string> customOptions);
        IReadOnlyList<string> GetCustomOptions();
    }
}
