/*
 * Exposes context options as a dictionary mapping each string to an action.
 */
using System;
using System.Collections.Generic;

namespace DortaVan.ViewModels
{
    public interface IContextOptionsViewModel
    {
        Dictionary<string, Action> ContextOptions { get; }
    }
}
