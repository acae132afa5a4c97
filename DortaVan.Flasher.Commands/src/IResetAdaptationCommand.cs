/*
 * Adaptation reset command that takes option strings through Init and lists option names through
 * GetCustomOptions.
 */
using System.Collections.Generic;

namespace DortaVan.Flasher.Commands
{
    public interface IResetAdaptationCommand : IFlasherCommand
    {
        IReadOnlyList<string> GetCustomOptions();

        void Init(IEnumerable<string> customOptions);
    }
}
