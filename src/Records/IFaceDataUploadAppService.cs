/*
 * Upload entry point: each call takes one face record input.
 */
using Zalvotia.Ics.Face.Records.Dtos;

namespace Zalvotia.Ics.Face.Records;

public interface IFaceDataUploadAppService
{
    Task CreateAsync(CreateUpdateFaceRecordDto input);
}
