using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.CustomCode.Configuration.Templates.Files
{
    public class TemplateFileValidator : ITemplateFileValidator
    {
        public async Task EnsureValidAsync(ITemplateFileProvider templateFileProvider)
        {
            if (!templateFileProvider.CanRead())
                throw new CustomCodeException(CustomCodeException.ErrorCodes.CouldNotReadTemplateFileProvider);

            // A private repository over just this provider, so other readers keep their data.
            var repository = new TemplateFileRepository(new[] { templateFileProvider });

            if (!(await repository.GetValuesAsync()).Any())
                throw new CustomCodeException(CustomCodeException.ErrorCodes.CustomCodeFileTemplateMustHaveAnyValues);

            var locators = await repository.GetLocatorsAsync();

            if (!locators.Any())
                throw new CustomCodeException(CustomCodeException.ErrorCodes.CustomCodeFileTemplateMustHaveAnyLocators);

            foreach (var locator in locators)
            {
                if (string.IsNullOrWhiteSpace(locator.A2L))
                    throw new CustomCodeException(CustomCodeException.ErrorCodes.LocatorMustHaveValidA2L, locator.A2lCharacteristic);

                if (locator.EcuParamAddress == 0)
                    throw new CustomCodeException(CustomCodeException.ErrorCodes.LocatorMustHaveValidEcuAddress, locator.A2lCharacteristic);
            }
        }
    }
}
