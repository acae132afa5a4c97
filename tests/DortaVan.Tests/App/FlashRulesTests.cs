using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Flasher.Services.Models;
using DortaVan.ViewModels;
using Xunit;

namespace DortaVan.Tests.App
{
    public class FlashRulesTests
    {
        /// <summary>The stage texts of Mini cars are chosen by the stock map's power (kW, bounds excluded).</summary>
        [Theory]
        [InlineData("140KW", int.MinValue, 170, true)]
        [InlineData("170KW", int.MinValue, 170, false)]
        [InlineData("170KW", 169, 225, true)]
        [InlineData("225KW", 169, 225, false)]
        [InlineData("225KW", 224, int.MaxValue, true)]
        [InlineData(null, int.MinValue, int.MaxValue, false)]
        public void StockMapPowerBetween(string powerLevel, int min, int max, bool expected)
        {
            Assert.Equal(expected, new StockMap { PowerLevel = powerLevel }.PowerBetween(min, max));
        }

        /// <summary>History titles: OTS stages and custom maps carry their version, custom maps their details;
        /// an activation (which writes the stock map) reads as stock instead of breaking the list.</summary>
        [Theory]
        [InlineData(StageType.Stage1, "STAGE 1 98 v2")]
        [InlineData(StageType.Stage2_5, "STAGE 2.5 98 v2")]
        [InlineData(StageType.Custom, "CUSTOM MAP 98 v2 map.bin")]
        [InlineData(StageType.Stock, "STOCK")]
        [InlineData(StageType.Activated, "STOCK")]
        public void FlashHistoryTitle(StageType stage, string expected)
        {
            var item = new FlashHistoryItem { StageType = stage, VersionName = "98", VersionNumber = "2", Success = true, Details = " map.bin " };

            Assert.Equal(expected, new FlashHistoryItemViewModel(item, null).Name);
        }
    }
}
