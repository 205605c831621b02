/*
 * Device and device-group types, plus the lookups that find a device by its number and a group by
 * its id.
 */
namespace Zalvotia.Ics.Face.Clients;

public class FaceClient
{
    public Guid Id { get; set; }
    public Guid? TenantId { get; set; }
    public string? DeviceNo { get; set; }
    public string? Name { get; set; }
    public string? ModuleCode { get; set; }
    public int Direction { get; set; }
    public Guid? GroupId { get; set; }
}

public class FaceClientGroup
{
    public Guid Id { get; set; }
    /// <summary>
    /// The test uses 60 here and expects a pass 59 seconds after the last unrepeated one to be
    /// flagged, but one 60 seconds after it not to be.
    /// </summary>
    public int Interval { get; set; }
}

public interface IFaceClientRepository
{
    Task<FaceClient?> GetAsync(string? deviceNo);
}

public interface IFaceClientGroupRepository
{
    Task<FaceClientGroup?> GetAsync(Guid id);
}
