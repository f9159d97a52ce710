/*
 * Applies pending EF Core migrations to the BaseDbContext database, resolving it in a temporary
 * scope because the context is registered as scoped.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ProxyLicensingService.LicensingAPI.Infrastructure.Context;

namespace ProxyLicensingService.LicensingAPI.StartupExtensions;

public static class DBInitExtension
{
    public static void InitializeLicenseServiceDatabase(this IApplicationBuilder app)
    {
        using var scope = app.ApplicationServices.CreateScope();
        using var db = scope.ServiceProvider.GetService<BaseDbContext>();
        db!.Database.Migrate();
    }
}
