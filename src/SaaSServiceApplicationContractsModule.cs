/*
 * ABP module that overrides nothing from AbpModule and adds no configuration.
 */
using Volo.Abp.Modularity;

namespace Pelmenia.Dash.SaaSService;

public class SaaSServiceApplicationContractsModule : AbpModule
{
}
