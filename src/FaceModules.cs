/*
 * Three ABP module types with empty bodies and no overrides.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Face;

public class FaceDomainModule : AbpModule;

public class FaceApplicationModule : AbpModule;

public class FaceDataUploadApplicationContractsModule : AbpModule;
