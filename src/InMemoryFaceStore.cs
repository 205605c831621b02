/*
 * Holds records, devices, groups and employees in plain lists and serves all four repository
 * interfaces plus its own type, as one singleton. Each lookup is a linear scan that returns the
 * first match as a completed task, and an insert appends to the list. Data is seeded by adding to
 * the public lists directly, as the example and the tests do.
 */
using Zalvotia.Ics.Face.Clients;
using Zalvotia.Ics.Face.Records;
using Zalvotia.Ics.OrganizationUnit.Employees;
using Volo.Abp.DependencyInjection;

namespace Zalvotia.Ics.Face;

// In-memory storage behind the repositories: no database is named.
[ExposeServices(typeof(IFaceRecordRepository), typeof(IFaceClientRepository), typeof(IFaceClientGroupRepository), typeof(IEmployeeRepository), IncludeSelf = true)]
public class InMemoryFaceStore : IFaceRecordRepository, IFaceClientRepository, IFaceClientGroupRepository, IEmployeeRepository, ISingletonDependency
{
    public List<FaceRecord> Records { get; } = [];
    public List<FaceClient> Clients { get; } = [];
    public List<FaceClientGroup> Groups { get; } = [];
    public List<Employee> Employees { get; } = [];

    public Task<FaceRecord> InsertAsync(FaceRecord record)
    {
        // A record that arrives with an id keeps it, even if another stored record already has the
        // same id.
        if (record.Id == Guid.Empty)
        {
            record.Id = Guid.NewGuid();
        }
        Records.Add(record);
        return Task.FromResult(record);
    }

    /// <summary>
    /// A null device number matches a device whose DeviceNo is null, and with duplicates the device
    /// added first wins.
    /// </summary>
    public Task<FaceClient?> GetAsync(string? deviceNo) => Task.FromResult(Clients.FirstOrDefault(x => x.DeviceNo == deviceNo));

    public Task<FaceClientGroup?> GetAsync(Guid id) => Task.FromResult(Groups.FirstOrDefault(x => x.Id == id));

    /// <summary>
    /// The tenant is ignored here, so an AutoId matches an employee of any tenant.
    /// </summary>
    public Task<Employee?> GetAsync(long autoId) => Task.FromResult(Employees.FirstOrDefault(x => x.AutoId == autoId));

    /// <summary>
    /// The tenants are compared with ==, so a null tenantId matches only employees without a
    /// tenant, and the reverse also holds: the test's employee "E8" has no tenant and is not found
    /// under the device's tenant.
    /// </summary>
    public Task<Employee?> GetAsync(Guid? tenantId, string code) =>
        Task.FromResult(Employees.FirstOrDefault(x => x.TenantId == tenantId && x.Code == code));
}
