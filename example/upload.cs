/*
 * Boots the upload module with console logging and seeds the in-memory store with one group
 * (Interval 60), device "D1" and employee AutoId 7, code "E7", all under a fresh tenant. It then
 * sends one upload per command-line argument, each read as "device,time,person", and prints every
 * stored record.
 */
#:project ../src/Zalvotia.Ics.Face.csproj
#:package Microsoft.Extensions.Logging.Console@10.0.11
#:property PublishAot=false
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Volo.Abp;
using Zalvotia.Ics.Face;
using Zalvotia.Ics.Face.Clients;
using Zalvotia.Ics.Face.Records;
using Zalvotia.Ics.Face.Records.Dtos;
using Zalvotia.Ics.OrganizationUnit.Employees;

using var application = await AbpApplicationFactory.CreateAsync<FaceDataUploadApplicationModule>(options =>
    options.Services.AddLogging(logging => logging.AddConsole()));
await application.InitializeAsync();
var store = application.ServiceProvider.GetRequiredService<InMemoryFaceStore>();
var tenantId = Guid.NewGuid();
var group = new FaceClientGroup { Id = Guid.NewGuid(), Interval = 60 };
store.Groups.Add(group);
store.Clients.Add(new FaceClient { TenantId = tenantId, DeviceNo = "D1", Name = "Gate 1", GroupId = group.Id });
store.Employees.Add(new Employee { Id = Guid.NewGuid(), AutoId = 7, TenantId = tenantId, Code = "E7", Name = "Li Wei" });

foreach (var parts in args.Select(x => x.Split(',')))
{
    // A numeric third field is sent as the AutoId with no code, and any other value as a code with
    // AutoId 0. An empty field also sets the stranger flag and the name "Stranger", while the code
    // stays "". An argument with fewer than three fields throws.
    var isAutoId = long.TryParse(parts[2], out var autoId);
    await application.ServiceProvider.GetRequiredService<IFaceDataUploadAppService>().CreateAsync(new CreateUpdateFaceRecordDto
    {
        DeviceNo = parts[0],
        RecordTime = DateTime.Parse(parts[1]),
        IsStranger = parts[2] == "",
        EmployeeAutoId = autoId,
        EmployeeCode = isAutoId ? null : parts[2],
        EmployeeName = parts[2] == "" ? "Stranger" : null
    });
}
foreach (var record in store.Records)
{
    // The "s" format prints sortable local time, such as 2026-12-14T08:00:00.
    Console.WriteLine($"{record.RecordTime:s} {record.ClientName} {record.EmployeeName} repeated={record.IsRepeated}");
}
