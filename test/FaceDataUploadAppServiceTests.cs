/*
 * xUnit tests that boot the upload module, seed the in-memory store with one tenant's group,
 * device and employee, and send uploads through the app service. The class registers itself as the
 * FaceRecordEto handler, so each published event lands in _events. The facts check three things: a
 * pass is stored with device and person details copied, cached and published; repeats are flagged
 * against the last unrepeated pass within the group interval; and strangers are kept while unknown
 * devices and persons are dropped.
 */
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Caching;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.MultiTenancy;
using Xunit;
using Zalvotia.Ics.Face.Clients;
using Zalvotia.Ics.Face.Records;
using Zalvotia.Ics.Face.Records.Ctos;
using Zalvotia.Ics.Face.Records.Dtos;
using Zalvotia.Ics.Face.Records.Etos;
using Zalvotia.Ics.OrganizationUnit.Employees;

namespace Zalvotia.Ics.Face.Tests;

public class FaceDataUploadAppServiceTests : IDistributedEventHandler<FaceRecordEto>
{
    private static readonly DateTime Time = new(2026, 12, 14, 8, 0, 0);
    /// <summary>
    /// This field is static, so every test shares one tenant, while the instance fields give each
    /// test fresh group, device and employee ids.
    /// </summary>
    private static readonly Guid? TenantId = Guid.NewGuid();
    private readonly FaceClientGroup _group = new() { Id = Guid.NewGuid(), Interval = 60 };
    private readonly FaceClient _client = new() { Id = Guid.NewGuid(), TenantId = TenantId, DeviceNo = "D1", Name = "Gate", ModuleCode = "M", Direction = 1 };
    private readonly Employee _employee = new() { Id = Guid.NewGuid(), AutoId = 7, TenantId = TenantId, Code = "E7", Name = "Li", TypeId = Guid.NewGuid(), DepartmentId = Guid.NewGuid(), Phone = "139" };
    private readonly List<FaceRecordEto> _events = [];
    private readonly IServiceProvider _services;
    private readonly InMemoryFaceStore _store;

    /// <summary>
    /// xUnit builds a new instance per fact, so each fact starts from its own application and an
    /// empty record list.
    /// </summary>
    public FaceDataUploadAppServiceTests()
    {
        var application = AbpApplicationFactory.Create<FaceDataUploadApplicationModule>(options =>
            options.Services.AddSingleton<IDistributedEventHandler<FaceRecordEto>>(this));
        application.Initialize();
        _services = application.ServiceProvider;
        _store = _services.GetRequiredService<InMemoryFaceStore>();
        _store.Groups.Add(_group);
        _client.GroupId = _group.Id;
        _store.Clients.Add(_client);
        // Employee AutoId 8 has code "E8" but no tenant, so a tenant-and-code lookup under the
        // device's tenant misses it; the tests use it as an unknown person.
        _store.Employees.AddRange([_employee, new() { Id = Guid.NewGuid(), AutoId = 8, Code = "E8" }]);
    }

    Task IDistributedEventHandler<FaceRecordEto>.HandleEventAsync(FaceRecordEto eventData)
    {
        _events.Add(eventData);
        return Task.CompletedTask;
    }

    /// <summary>
    /// With the defaults, no person is named: AutoId 0 and no code. A non-null stranger name sets
    /// the stranger flag and becomes the employee name.
    /// </summary>
    private Task UploadAsync(string deviceNo, int seconds, long autoId = 0, string code = null, string stranger = null) =>
        _services.GetRequiredService<IFaceDataUploadAppService>().CreateAsync(new CreateUpdateFaceRecordDto
        {
            DeviceNo = deviceNo, RecordTime = Time.AddSeconds(seconds), EmployeeAutoId = autoId, EmployeeCode = code,
            IsStranger = stranger != null, EmployeeName = stranger
        });

    [Fact]
    public async Task Stores_tags_caches_and_publishes_a_pass()
    {
        await UploadAsync("D1", 0, code: "E7");

        var x = Assert.Single(_store.Records);
        Assert.Equal((TenantId, "D1", _client.Id, "Gate", "M", 1, _group.Id), (x.TenantId, x.DeviceNo, x.ClientId, x.ClientName, x.ModuleCode, x.Direction, x.GroupId));
        Assert.Equal((_employee.Id, "E7", "Li", _employee.TypeId, _employee.DepartmentId, "139"), (x.EmployeeId, x.EmployeeCode, x.EmployeeName, x.EmployeeTypeId, x.DepartmentId, x.Phone));
        // The caches here key by the current tenant, so the reads run under the device's tenant to
        // hit the entries the upload wrote.
        using (_services.GetRequiredService<CurrentTenant>().Change(TenantId))
        {
            Assert.Equal(x.Id, (await _services.GetRequiredService<IDistributedCache<LastFaceRecordCto, Guid>>().GetAsync(_client.Id)).Record.Id);
            Assert.Equal(x.Id, (await _services.GetRequiredService<IDistributedCache<FaceRecordEmployeeCto, Guid>>().GetAsync(_employee.Id)).LastRecordId);
        }
        Assert.Equal(x.Id, Assert.Single(_events).Id);
    }

    [Fact]
    public async Task Flags_repeats_within_the_interval_of_the_last_unrepeated_pass_and_takes_auto_id_before_code()
    {
        // Trace with Interval 60: second 0 is not repeated. Second 59 falls within 60 of it and is
        // repeated. Second 60 is not below 60, so it is stored unrepeated and becomes the new
        // base. Second 90 is 30 after that base and is repeated. Second 120 is 60 after the base
        // and is not repeated, even though it is only 30 after second 90.
        foreach (var seconds in new[] { 0, 59, 60, 90, 120 })
        {
            // "E8" cannot match under this tenant, so five stored passes show that AutoId 7 found
            // the employee.
            await UploadAsync("D1", seconds, 7, "E8");
        }

        Assert.Equal([false, true, false, true, false], _events.Select(x => x.IsRepeated));
    }

    [Fact]
    public async Task Stores_strangers_as_uploaded_and_drops_unknown_devices_and_persons()
    {
        await UploadAsync("D1", 0, stranger: "Guest");
        await UploadAsync("D1", 1, stranger: "Guest");
        // "D9" is not a known device.
        await UploadAsync("D9", 2, 7);
        await UploadAsync("D1", 3, code: "E8");

        // Only the two stranger passes publish events; the unknown device and the unknown person
        // leave nothing.
        Assert.Equal(2, _events.Count);
        // Both stranger passes keep the uploaded name, an empty employee id and no repeat flag.
        Assert.All(_store.Records, x => Assert.Equal(("Guest", Guid.Empty, false), (x.EmployeeName, x.EmployeeId, x.IsRepeated)));
    }
}
