/*
 * Gives face-data upload application services a shared base that sets their localization resource
 * and object-mapping context.
 */
using Zalvotia.Ics.Face.Localization;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.Face;

public abstract class FaceDataUploadAppService : ApplicationService
{
    protected FaceDataUploadAppService()
    {
        LocalizationResource = typeof(FaceResource);
        ObjectMapperContext = typeof(FaceDataUploadApplicationModule);
    }
}
