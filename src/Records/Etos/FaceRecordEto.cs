/*
 * Event data for a stored record; the test collects these through its handler and checks Id and
 * IsRepeated.
 */
namespace Zalvotia.Ics.Face.Records.Etos;

public class FaceRecordEto
{
    public Guid Id { get; set; }
    public Guid? TenantId { get; set; }
    public Guid ClientId { get; set; }
    public Guid EmployeeId { get; set; }
    public string? EmployeeName { get; set; }
    public DateTime RecordTime { get; set; }
    public bool IsRepeated { get; set; }
}
