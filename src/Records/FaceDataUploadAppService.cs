/*
 * Takes a face-recognition record uploaded by a device, resolves the device and the person, and
 * stores the record under the device's tenant. A record from the same person at the same device
 * within the group's interval is flagged as repeated rather than dropped. After the insert, it
 * refreshes two caches (last record per device, last record per employee) and publishes a
 * distributed event. An unknown device or person is logged and the record is discarded without an
 * exception.
 */
using Zalvotia.Ics.Face.Clients;
using Zalvotia.Ics.Face.Records.Ctos;
using Zalvotia.Ics.Face.Records.Dtos;
using Zalvotia.Ics.Face.Records.Etos;
using Zalvotia.Ics.OrganizationUnit.Employees;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using Volo.Abp.Caching;
using Volo.Abp.EventBus.Distributed;

namespace Zalvotia.Ics.Face.Records;

public class FaceDataUploadAppService : Face.FaceDataUploadAppService, IFaceDataUploadAppService
{
    private readonly IDistributedEventBus _distributedEventBus;
    private readonly IFaceRecordRepository _recordRepository;
    private readonly IFaceClientRepository _clientRepository;
    private readonly IFaceClientGroupRepository _clientGroupRepository;
    private readonly IEmployeeRepository _employeeRepository;
    private readonly IDistributedCache<FaceRecordEmployeeCto, Guid> _recordEmployeeCache;
    private readonly IDistributedCache<LastFaceRecordCto, Guid> _lastFaceRecordCache;
    /// <summary>
    /// Holds, per "clientId:employeeId" key, the time of the last non-repeated record used for the
    /// interval check.
    /// </summary>
    private readonly IDistributedCache<FaceRecordRepeatedCto> _recordRepeatedCache;

    public FaceDataUploadAppService(IDistributedEventBus distributedEventBus,
        IFaceRecordRepository recordRepository,
        IFaceClientRepository clientRepository,
        IFaceClientGroupRepository clientGroupRepository,
        IEmployeeRepository employeeRepository,
        IDistributedCache<FaceRecordEmployeeCto, Guid> recordEmployeeCache,
        IDistributedCache<LastFaceRecordCto, Guid> lastFaceRecordCache,
        IDistributedCache<FaceRecordRepeatedCto> recordRepeatedCache)
    {
        _distributedEventBus = distributedEventBus;
        _recordRepository = recordRepository;
        _clientRepository = clientRepository;
        _clientGroupRepository = clientGroupRepository;
        _employeeRepository = employeeRepository;
        _recordEmployeeCache = recordEmployeeCache;
        _lastFaceRecordCache = lastFaceRecordCache;
        _recordRepeatedCache = recordRepeatedCache;
    }

    public async Task CreateAsync(CreateUpdateFaceRecordDto input)
    {
        // Devices are looked up by their device number, and the record inherits the device's
        // tenant, name, module code and direction.
        var client = await _clientRepository.GetAsync(input.DeviceNo);
        if (client == null)
        {
            Logger.LogError("设备不存在：{0}", input.DeviceNo);
            return;
        }
        // Every lookup, insert and cache write below runs as the device's tenant; disposing the
        // scope restores the caller's tenant.
        using (CurrentTenant.Change(client.TenantId))
        {
            var entity = ObjectMapper.Map<CreateUpdateFaceRecordDto, FaceRecord>(input);
            entity.ServerTime = DateTime.Now;
            entity.TenantId = client.TenantId;
            entity.DeviceNo = client.DeviceNo;
            entity.ClientId = client.Id;
            entity.ClientName = client.Name;
            entity.ModuleCode = client.ModuleCode;
            entity.Direction = client.Direction;
            // Starts as not repeated; only the group interval check below can change it.
            entity.IsRepeated = false;
            // Strangers keep the identity fields sent by the device, and no employee lookup is
            // done.
            if (input.IsStranger)
            {
                entity.EmployeeName = input.EmployeeName;
                entity.IdCard = input.IdCard;
                entity.Phone = input.Phone;
            }
            else
            {
                Employee? employee = null;
                // A positive EmployeeAutoId wins over EmployeeCode; the code is looked up within
                // the device's tenant. If neither is supplied, employee stays null and the record
                // is dropped.
                if (input.EmployeeAutoId > 0)
                {
                    employee = await _employeeRepository.GetAsync(input.EmployeeAutoId);
                }
                else
                {
                    if (!string.IsNullOrEmpty(input.EmployeeCode))
                    {
                        employee = await _employeeRepository.GetAsync(client.TenantId, input.EmployeeCode);
                    }
                }

                if (employee == null)
                {
                    Logger.LogError("人员不存在：{0},{1},{2}", input.DeviceNo, input.EmployeeAutoId, input.EmployeeCode);
                    return;
                }
                entity.EmployeeId = employee.Id;
                entity.EmployeeCode = employee.Code;
                entity.EmployeeName = employee.Name;
                entity.EmployeeTypeId = employee.TypeId;
                entity.DepartmentId = employee.DepartmentId;
                entity.Phone = employee.Phone;
            }

            if (client.GroupId.HasValue)
            {
                var group = await _clientGroupRepository.GetAsync(client.GroupId.Value);
                if (group != null)
                {
                    entity.GroupId = group.Id;
                    // Records with an empty EmployeeId or a group interval of zero skip the check
                    // and are never marked repeated.
                    if (group.Interval > 0 && entity.EmployeeId != Guid.Empty)
                    {
                        var repeatedCacheKey = $"{entity.ClientId}:{entity.EmployeeId}";
                        var repeatedCacheValue = await _recordRepeatedCache.GetAsync(repeatedCacheKey);
                        // Example: with a 60-second interval and a cached time of 10:00:00, a
                        // record at 10:00:30 is repeated (10:01:00 > 10:00:30). A record at
                        // 10:01:00 is not, because the comparison is strict.
                        entity.IsRepeated = repeatedCacheValue != null && repeatedCacheValue.RecordTime.AddSeconds(group.Interval) > entity.RecordTime;
                        // Only non-repeated records reset the cached time, so the window runs from
                        // the last accepted record, not the last upload.
                        if (!entity.IsRepeated)
                        {
                            await _recordRepeatedCache.SetAsync(repeatedCacheKey, new FaceRecordRepeatedCto() { RecordTime = entity.RecordTime },
                                new DistributedCacheEntryOptions()
                                {
                                    AbsoluteExpirationRelativeToNow = TimeSpan.FromDays(1)
                                });
                        }
                    }
                }
            }

            // The returned entity is used from here on so that its Id is available for the caches
            // and the event.
            entity = await _recordRepository.InsertAsync(entity);

            // No entry options are given, so this per-device entry uses the cache's default
            // expiration.
            await _lastFaceRecordCache.SetAsync(client.Id, new LastFaceRecordCto()
            {
                Record = ObjectMapper.Map<FaceRecord, FaceRecordDto>(entity)
            });

            // Keyed by EmployeeId, this entry points at the newest record for that person and
            // expires after 365 days.
            await _recordEmployeeCache.SetAsync(entity.EmployeeId, new FaceRecordEmployeeCto() { LastRecordId = entity.Id }, new DistributedCacheEntryOptions()
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromDays(365),
            });

            var eto = ObjectMapper.Map<FaceRecord, FaceRecordEto>(entity);

            // Published only after the insert and both cache writes, so the event carries the
            // stored record's values, including IsRepeated and GroupId.
            await _distributedEventBus.PublishAsync(eto);
        }
    }
}
