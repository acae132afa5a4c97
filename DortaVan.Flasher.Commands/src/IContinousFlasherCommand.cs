/*
 * Contract for a long-running flasher command. It reports completion, progress and log text
 * through events, and is configured from a user custom-options configuration.
 */
using DortaVan.CustomCode.Options.Configuration.User;
using System;
using System.Collections.Generic;

namespace DortaVan.Flasher.Commands
{
    public interface IContinousFlasherCommand : IFlasherCommand
    {
        event EventHandler<bool> Completed;
        event EventHandler<int> ProgressChanged;
        event EventHandler<string> LogMessageArrived;

        IReadOnlyList<string> GetCustomOptions();

        void Init(CustomOptionsUserConfiguration customOptions);
    }
}
