using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    /// <summary>
    /// Shows a custom-code option's slider value in its unit. The scalings are those the options
    /// applier (DortaVan.CustomCode.Options) and CustomOptionsUserConfiguration give the values.
    /// </summary>
    public abstract class OptionTextConverter : IValueConverter
    {
        protected abstract string ToText(double v);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ToText(System.Convert.ToDouble(value));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Steps of 100 RPM.</summary>
    public class AntilagRpmConverter : OptionTextConverter { protected override string ToText(double v) => $"{v * 100} RPM"; }
    public class AntilagRpmHystConverter : OptionTextConverter { protected override string ToText(double v) => $"{v} RPM"; }
    public class AntilagRollingSpeedThresholdConverter : OptionTextConverter { protected override string ToText(double v) => $"{v} km/h"; }
    public class AntilagTimeConverter : OptionTextConverter { protected override string ToText(double v) => $"{v} s"; }
    public class AntilagPedalConverter : OptionTextConverter { protected override string ToText(double v) => $"{v} %"; }
    public class AntilagTempConverter : OptionTextConverter { protected override string ToText(double v) => $"{v}°C"; }
    /// <summary>Steps of 50 °C.</summary>
    public class AntilagEgtConverter : OptionTextConverter { protected override string ToText(double v) => $"{v * 50}°C"; }
    /// <summary>Steps of 50 mbar.</summary>
    public class AntilagBoostConverter : OptionTextConverter { protected override string ToText(double v) => $"{v * 50} mbar"; }
    public class AntilagOverboostConverter : OptionTextConverter { protected override string ToText(double v) => $"{v} mbar"; }
    public class AntilagPercentageConverter : OptionTextConverter { protected override string ToText(double v) => $"{v} %"; }
    public class AntilagFlatSafetyTorqueCapConverter : OptionTextConverter { protected override string ToText(double v) => $"{v} Nm"; }
    public class AntilagFlatIgnConverter : OptionTextConverter { protected override string ToText(double v) => $"{Math.Round(v, 1):0.0}°"; }
    public class AntilagFlatLambdaConverter : OptionTextConverter { protected override string ToText(double v) => $"λ {Math.Round(v, 1):0.0}"; }

    /// <summary>1 keeps the stock 4.0 s; above it, tenths of a second counted from 1.</summary>
    public class BurbleDurationToTextConverter : OptionTextConverter { protected override string ToText(double v) => v == 1 ? "4.0 s (OEM)" : $"{(v - 1) / 10:0.0} s"; }
    public class BurbleStyle1AggressivenessToTextConverter : OptionTextConverter { protected override string ToText(double v) => $"{v}"; }
    public class BurbleStyle2AggressivenessToTextConverter : OptionTextConverter { protected override string ToText(double v) => $"{v}"; }
    public class BurbleStyle3AggressivenessToTextConverter : OptionTextConverter { protected override string ToText(double v) => $"{v} %"; }
    /// <summary>Steps of 100 RPM above 800; 62 and up is the 7000 RPM limit.</summary>
    public class BurbleRpmMinToTextConverter : OptionTextConverter { protected override string ToText(double v) => $"{(v >= 62 ? 7000 : v * 100 + 800)} RPM"; }
    public class BurbleRpmMaxToTextConverter : BurbleRpmMinToTextConverter { }
    /// <summary>Steps of 5 km/h from 0; 61 and up is 300 km/h.</summary>
    public class BurbleSpeedMinToTextConverter : OptionTextConverter { protected override string ToText(double v) => $"{(v >= 61 ? 300 : Math.Max(0, v * 5 - 5))} km/h"; }
    /// <summary>Steps of 5 km/h from 0; 62 and up is 350 km/h.</summary>
    public class BurbleSpeedMaxToTextConverter : OptionTextConverter { protected override string ToText(double v) => $"{(v >= 62 ? 350 : Math.Max(0, v * 5 - 5))} km/h"; }
    /// <summary>0 is off; above it, the share of the stock ignition retard counted from 1.</summary>
    public class BurbleFlameTimingToTextConverter : OptionTextConverter { protected override string ToText(double v) => v <= 0 ? "Off" : $"{Math.Min(100, v - 1)} %"; }
    /// <summary>Target lambda 0.69 plus 0.01 per step; outside 1..31 the stock lambda 1.</summary>
    public class BurbleFlameFuelToTextConverter : OptionTextConverter { protected override string ToText(double v) => $"λ {(v >= 1 && v < 32 ? 0.69 + v * 0.01 : 1):0.00}"; }

    /// <summary>Tenths of a second.</summary>
    public class FlexFuelTimeConverter : OptionTextConverter { protected override string ToText(double v) => $"{v / 10:0.0} s"; }
    public class CustomCodeMenuTime1Converter : FlexFuelTimeConverter { }
    /// <summary>Whole seconds.</summary>
    public class CustomCodeMenuTime10Converter : OptionTextConverter { protected override string ToText(double v) => $"{v} s"; }
    public class ExhaustFlapOnTheFlyLoadConverter : OptionTextConverter { protected override string ToText(double v) => $"{v} %"; }
    /// <summary>Steps of 5 %.</summary>
    public class ValetMaxPedalConverter : OptionTextConverter { protected override string ToText(double v) => $"{v * 5} %"; }
    public class ValetTorqueLevelConverter : ValetMaxPedalConverter { }
}
