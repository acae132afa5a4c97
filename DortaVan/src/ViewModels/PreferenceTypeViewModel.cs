using System;
using DortaVan.Localization;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// One value of a preference enum for pickers: the value, and its text under the key "{Enum}_{Value}".
    /// </summary>
    public class PreferenceTypeViewModel : BaseViewModel
    {
        public PreferenceTypeViewModel(Enum preferenceType)
        {
            PreferenceType = preferenceType;
        }

        public Enum PreferenceType { get; }

        public string Translation => TranslateHelper.TryGetString($"{PreferenceType.GetType().Name}_{PreferenceType}");
    }
}
