/*
 * AutoMapper profile for this module; its constructor defines no mappings.
 */
using AutoMapper;

namespace Pelmenia.Dash.SaaSService
{
    public class SaaSServiceApplicationAutoMapperProfile : Profile
    {
        public SaaSServiceApplicationAutoMapperProfile()
        {
        }
    }
}
