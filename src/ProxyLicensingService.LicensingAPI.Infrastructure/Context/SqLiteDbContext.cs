/*
 * SQLite-specific context that adds nothing to the shared model; its typed options tie it to its
 * own registration.
 */
using Microsoft.EntityFrameworkCore;

namespace ProxyLicensingService.LicensingAPI.Infrastructure.Context;

public class SqLiteDbContext : BaseDbContext
{
    public SqLiteDbContext(DbContextOptions<SqLiteDbContext> options) : base(options)
    {
    }
}
