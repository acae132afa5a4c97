namespace DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage
{
    /// <summary>
    /// Where a gauge sits on the dashboard, its scale, and its frame colour as a hex string.
    /// </summary>
    public class GaugeLogShape
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double ScaleW { get; set; }
        public double ScaleH { get; set; }
        public string Color { get; set; }

        public GaugeLogShape Clone()
        {
            return (GaugeLogShape)MemberwiseClone();
        }
    }
}
