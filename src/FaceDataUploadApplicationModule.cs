/*
 * Registers AutoMapper as this module's object mapper and loads the profiles defined in its
 * assembly. The module also pulls in the domain, application, contracts, DDD and AutoMapper
 * modules that the upload service needs.
 */
using Zalvotia.Ics.Face.Clients;
using Zalvotia.Ics.Face.Records.Dtos;
using Zalvotia.Ics.Face.Records.Etos;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Face;

[DependsOn(
    typeof(FaceDomainModule),
    typeof(FaceApplicationModule),
    typeof(FaceDataUploadApplicationContractsModule),
    typeof(AbpDddApplicationModule),
    typeof(AbpAutoMapperModule)
)]
public class FaceDataUploadApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAutoMapperObjectMapper<FaceDataUploadApplicationModule>();
        Configure<AbpAutoMapperOptions>(options =>
        {
            // With validate set, each profile's mapping configuration is checked, so any new DTO
            // member left unmapped under MemberList.Source is reported as an error.
            options.AddMaps<FaceDataUploadApplicationModule>(validate: true);
        });
    }
}
