/*
 * Validates an Entry's text as an e-mail address on each edit, exposes the result as the read-only
 * bindable IsValid, and switches the text color between two application resource colors.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace DortaVan.Behaviors
{
    public class EmailValidatorBehavior : BehaviorBase<Entry>
    {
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
        /// The local part is either a quoted string or characters that begin and end with a letter
        /// or digit, with no two dots in a row. The domain is either a bracketed dotted IPv4 form
        /// or dot-separated labels ending in a 2 to 24 character label. Because IgnoreCase is used,
        /// upper-case letters pass too.
        /// </summary>
        private const string EmailRegex = "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#" +
                                          "\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(" +
                                          "\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\." +
                                          ")+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";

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
        
        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null or empty text fails the match. A match that runs past 250 ms throws instead of
            // returning false.
            IsValid = Regex.IsMatch(e.NewTextValue ?? string.Empty, EmailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            AssociatedObject.TextColor =
                IsValid ? (Color)Application.Current.Resources["PrimaryTextColor"] :
                (Color)Application.Current.Resources["PrimaryImportantTextColor"];
        }
    }
}
