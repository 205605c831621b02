/*
 * Upload input naming the device, the time and the person, given by AutoId, by code or as a
 * stranger.
 */
namespace Zalvotia.Ics.Face.Records.Dtos;

public class CreateUpdateFaceRecordDto
{
    public string? DeviceNo { get; set; }
    public DateTime RecordTime { get; set; }
    public bool IsStranger { get; set; }
    /// <summary>
    /// Stays 0 when unset. The test expects AutoId 7 to be used even when a code is also given.
    /// </summary>
    public long EmployeeAutoId { get; set; }
    public string? EmployeeCode { get; set; }
    public string? EmployeeName { get; set; }
    public string? IdCard { get; set; }
    public string? Phone { get; set; }
}
