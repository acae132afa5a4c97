/*
 * Holds a dragged gauge's resulting frame color in hex and the shapes of gauges it overlaps, keyed
 * by module id and code.
 */
namespace DortaVan.Views.Logger.Services
{
    using System.Collections.Generic;

    using DortaVan.Ecu.Client.Connection.Contract;
    using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;

    using Xamarin.Forms;

    public class CollisionConfigurationArgs
    {
        public string Color { get; set; }

        public Dictionary<(ModuleId, string), GaugeLogShape> Brothers { get; set; }
    }
}
