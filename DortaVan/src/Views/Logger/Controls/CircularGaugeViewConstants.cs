/*
 * Defines a circular gauge scale running from 0 to 120 in ten steps.
 */
namespace DortaVan.Views.Logger.Controls
{
    public static class CircularGaugeViewConstants
    {
        public const double CircularMax = 120;

        public const double CircularMin = 0;

        public const double CircularStepCount = 10;

        /// <summary>
        /// Each step spans 120 / 10 = 12 units.
        /// </summary>
        public const double CircularStep = CircularMax / CircularStepCount;
    }
}
