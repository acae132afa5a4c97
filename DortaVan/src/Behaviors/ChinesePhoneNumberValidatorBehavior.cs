/*
 * On every edit, checks an Entry's text against an exact eleven-digit pattern, publishes the
 * result through the read-only IsValid property, and switches the text color between two
 * application resource colors.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace DortaVan.Behaviors
{
    public class ChinesePhoneNumberValidatorBehavior : BehaviorBase<Entry>
    {
        /// <summary>
        /// Created read-only, so only this class can set the value through the key, while XAML can
        /// still bind to IsValid.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(
            nameof(IsValid),
            typeof(bool),
            typeof(EmailValidatorBehavior),
            default(bool)
        );
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public bool IsValid
        {
            get => (bool) GetValue(IsValidProperty);
            private set => SetValue(IsValidPropertyKey, value);
        }

        /// <summary>
        /// Exactly eleven ASCII digits and nothing else: "13800138000" matches, while ten digits,
        /// spaces or a leading plus sign fail.
        /// </summary>
        private const string PhoneNumberRegex = "^[0-9]{11}$";

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += HandleTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text is treated as empty and so fails. A match that runs past 250 ms throws a
            // RegexMatchTimeoutException instead of returning false.
            IsValid = Regex.IsMatch(e.NewTextValue ?? string.Empty, PhoneNumberRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            AssociatedObject.TextColor =
                IsValid ? (Color)Application.Current.Resources["PrimaryTextColor"] :
                (Color)Application.Current.Resources["PrimaryImportantTextColor"];
        }
    }
}
