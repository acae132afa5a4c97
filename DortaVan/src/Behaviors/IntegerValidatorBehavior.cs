/*
 * Restricts an Entry to whole numbers between Min and Max, which default to 1 and 20. An edit that
 * fails to parse or falls outside the range is undone by restoring the previous text; an empty
 * field is kept but marked invalid. While invalid, the field shows a localized hint built from Min
 * and Max as its placeholder and uses the important text color.
 */
using Xamarin.Forms;

namespace DortaVan.Behaviors
{
    public class IntegerValidatorBehavior : BehaviorBase<Entry>
    {
        public static readonly BindableProperty MinProperty = BindableProperty.Create(
            nameof(Min),
            typeof(int), 
            typeof(IntegerValidatorBehavior),
            1
        );

        public static BindableProperty MaxProperty = BindableProperty.Create(
            nameof(Max),
            typeof(int),
            typeof(IntegerValidatorBehavior),
            20
        );


        public int Min
        {
            get { return (int) GetValue(MinProperty); }
            // The private setter means values come from XAML or from SetValue on the bindable
            // property, not from code through this property.
            private set { SetValue(MinProperty, value); }
        }

        public int Max
        {
            get { return (int) GetValue(MaxProperty); }
            private set { SetValue(MaxProperty, value); }
        }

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
            var entry = sender as Entry;
            var isValid = true;

            // Clearing the field is allowed and only flagged, so the placeholder hint can appear.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                isValid = false;
            }
            else if (!int.TryParse(e.NewTextValue, out var result))
            {
                entry.Text = e.OldTextValue;
                isValid = false;
            }
            else if (result < Min || result > Max)
            {
                entry.Text = e.OldTextValue;
                isValid = false;
            }

            entry.Placeholder = isValid
                ? string.Empty
                : string.Format(Localization.Resources.AppResources.IntegerValidatorBehavior_Text, Min, Max);
            
            AssociatedObject.TextColor =
                isValid ? (Color)Application.Current.Resources["PrimaryTextColor"]
                        : (Color)Application.Current.Resources["PrimaryImportantTextColor"];
        }   
    }
}
