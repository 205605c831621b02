/*
 * An employee carrying both a Guid Id and a numeric AutoId, with lookups by AutoId alone or by
 * tenant and code.
 */
namespace Zalvotia.Ics.OrganizationUnit.Employees;

public class Employee
{
    public Guid Id { get; set; }
    public long AutoId { get; set; }
    public Guid? TenantId { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
    public Guid? TypeId { get; set; }
    public Guid? DepartmentId { get; set; }
    public string? Phone { get; set; }
}

public interface IEmployeeRepository
{
    Task<Employee?> GetAsync(long autoId);
    /// <summary>
    /// The tenant is part of the match, so a code alone never finds an employee.
    /// </summary>
    Task<Employee?> GetAsync(Guid? tenantId, string code);
}
