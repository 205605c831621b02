/*
 * Maps incoming face-record DTOs to the entity, and the entity to its DTO and event shapes, for
 * the upload service's ObjectMapper calls.
 */
using System;
using AutoMapper;
using Zalvotia.Ics.Face.Records;
using Zalvotia.Ics.Face.Records.Dtos;
using Zalvotia.Ics.Face.Records.Etos;

namespace Zalvotia.Ics.Face;

public class FaceDataUploadApplicationAutoMapperProfile : Profile
{
    public FaceDataUploadApplicationAutoMapperProfile()
    {
        // MemberList.Source requires every DTO member to reach the entity, so EmployeeAutoId and
        // IsStranger are excused; ServerTime comes from the clock and GroupId is left for the
        // service to fill.
        CreateMap<CreateUpdateFaceRecordDto, FaceRecord>(MemberList.Source).ForMember(x => x.ServerTime, options => options.MapFrom((s, d) => DateTime.Now))
            .ForSourceMember(x => x.EmployeeAutoId, options => options.DoNotValidate())
            .ForMember(x => x.GroupId, options => options.Ignore())
            .ForSourceMember(x => x.IsStranger, options => options.DoNotValidate());
        CreateMap<FaceRecord, FaceRecordDto>();
        CreateMap<FaceRecord, FaceRecordEto>();
    }
}
