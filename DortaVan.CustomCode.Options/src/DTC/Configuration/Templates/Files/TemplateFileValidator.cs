using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files
{
    public class TemplateFileValidator : ITemplateFileValidator
    {
        public async Task EnsureValidAsync(ITemplateFileProvider templateFileProvider)
        {
            if (!templateFileProvider.CanRead())
                throw new CustomCodeException(CustomCodeException.ErrorCodes.CouldNotReadTemplateFileProvider, "DTC list");

            var locators = await new TemplateFileRepository(new[] { templateFileProvider }).GetLocatorsAsync();

            if (!locators.Any())
                throw new CustomCodeException("DtcFileTemplateMustHaveAnyCodes");

            foreach (var locator in locators)
            {
                if (string.IsNullOrWhiteSpace(locator.A2L))
                    throw new CustomCodeException(CustomCodeException.ErrorCodes.LocatorMustHaveValidA2L, locator.Code);

                if (string.IsNullOrWhiteSpace(locator.Code) || locator.Address == 0)
                    throw new CustomCodeException(CustomCodeException.ErrorCodes.LocatorMustHaveValidEcuAddress, locator.Code);
            }
        }
    }
}
