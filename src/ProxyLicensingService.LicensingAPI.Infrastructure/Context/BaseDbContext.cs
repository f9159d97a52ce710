/*
 * Entity Framework Core model shared by database-specific contexts: it exposes the entity sets and
 * configures keys and relationships. Licenses own their feature consumptions and products.
 */
using Microsoft.EntityFrameworkCore;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;

namespace ProxyLicensingService.LicensingAPI.Infrastructure.Context;

public abstract class BaseDbContext : DbContext
{
    protected BaseDbContext(DbContextOptions options) : base(options)
    {
    }

    public DbSet<License> Licenses { get; set; }
    public DbSet<LicenseRegistration> LicenseRegistrations { get; set; }
    public DbSet<OfflineRegistration> OfflineRegistrations { get; set; }
    public DbSet<CachedToken> CachedTokens { get; set; }
    public DbSet<LicenseProducts> LicenseProducts { get; set; }
    public DbSet<SystemSetting> SystemSettings { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The id is the licensing server's license id.
        modelBuilder.Entity<License>().Property(l => l.Id).ValueGeneratedNever();
        // Deleting a license also deletes its feature consumptions and products.
        modelBuilder.Entity<License>().HasMany(l => l.FeatureConsumptions).WithOne(f => f.License).HasForeignKey(f => f.LicenseId).OnDelete(DeleteBehavior.Cascade);
        modelBuilder.Entity<License>().HasMany(l => l.Products).WithOne(p => p.License).HasForeignKey(p => p.LicenseId).OnDelete(DeleteBehavior.Cascade);
        // Registrations point to a license without a collection on License; no delete behaviour is
        // set here, so EF's convention for the required foreign key applies.
        modelBuilder.Entity<LicenseRegistration>().HasOne(r => r.License).WithMany().HasForeignKey(r => r.LicenseId);
        modelBuilder.Entity<OfflineRegistration>().HasOne(r => r.License).WithMany().HasForeignKey(r => r.LicenseId);
        // Settings are keyed by their string Key instead of a generated id.
        modelBuilder.Entity<SystemSetting>().HasKey(s => s.Key);
    }
}
