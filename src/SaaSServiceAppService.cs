/*
 * Base class for this module's application services; it points localization at SaaSServiceResource
 * and object mapping at the application module's mapper context.
 */
using Pelmenia.Dash.SaaSService.Localization;
using Volo.Abp.Application.Services;

namespace Pelmenia.Dash.SaaSService;

/* Inherit your application services from this class.
 */
public abstract class SaaSServiceAppService : ApplicationService
{
    protected SaaSServiceAppService()
    {
        LocalizationResource = typeof(SaaSServiceResource);
        ObjectMapperContext = typeof(SaaSServiceApplicationModule);
    }
}
