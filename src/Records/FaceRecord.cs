/*
 * A stored pass that copies the device's tenant, id, name, module, direction and group and the
 * person's code, name, type, department and phone onto itself, next to the record time, server
 * time and a repeat flag. The repository only offers an insert.
 */
namespace Zalvotia.Ics.Face.Records;

public class FaceRecord
{
    public Guid Id { get; set; }
    public Guid? TenantId { get; set; }
    public Guid ClientId { get; set; }
    public string? ClientName { get; set; }
    public string? DeviceNo { get; set; }
    public string? ModuleCode { get; set; }
    public int Direction { get; set; }
    public Guid? GroupId { get; set; }
    public Guid EmployeeId { get; set; }
    public string? EmployeeCode { get; set; }
    public string? EmployeeName { get; set; }
    public Guid? EmployeeTypeId { get; set; }
    public Guid? DepartmentId { get; set; }
    public string? IdCard { get; set; }
    public string? Phone { get; set; }
    public DateTime RecordTime { get; set; }
    public DateTime ServerTime { get; set; }
    /// <summary>
    /// The test expects stranger passes to keep false here, even one second apart.
    /// </summary>
    public bool IsRepeated { get; set; }
}

public interface IFaceRecordRepository
{
    Task<FaceRecord> InsertAsync(FaceRecord record);
}
