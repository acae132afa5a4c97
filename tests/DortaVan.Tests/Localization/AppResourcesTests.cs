using System.Linq;
using System.Reflection;
using DortaVan.Localization;
using DortaVan.Localization.Resources;
using Xunit;

namespace DortaVan.Tests.Localization
{
    public class AppResourcesTests
    {
        [Fact]
        public void EveryResourcePropertyHasText()
        {
            var withoutText = typeof(AppResources).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string) && string.IsNullOrEmpty((string)p.GetValue(null)))
                .Select(p => p.Name);

            Assert.Empty(withoutText);
            Assert.Equal("Yes", AppResources.Yes);
        }

        [Theory]
        [InlineData("Log_Share_File", "Share file")]
        [InlineData("No_Such_Key", "No_Such_Key")]
        [InlineData(null, "")]
        public void TranslateHelperGivesTheTextOrTheKey(string key, string expected)
        {
            Assert.Equal(expected, TranslateHelper.GetString(key));
        }
    }
}
