/*
 * The record shape held in LastFaceRecordCto: device, person, time and repeat flag.
 */
namespace Zalvotia.Ics.Face.Records.Dtos;

public class FaceRecordDto
{
    public Guid Id { get; set; }
    public Guid ClientId { get; set; }
    public Guid EmployeeId { get; set; }
    public string? EmployeeName { get; set; }
    public DateTime RecordTime { get; set; }
    public bool IsRepeated { get; set; }
}
