/*
 * Reads and writes licenses, license and offline registrations, feature consumptions, per-license
 * products and cached tokens through one shared EF Core context. Most license reads load products
 * separately through LoadProductsAsync, which issues its own query only for licenses whose article
 * code is a product line and relies on EF Core filling in the navigation of tracked entities.
 * Consumption and offline-registration updates clear the change tracker and re-read inside a
 * serializable transaction, so the increments apply to current database values. Simple create,
 * update and remove methods save straight away with a single SaveChangesAsync.
 */
using Microsoft.EntityFrameworkCore;
using LicensingService.Shared.Utils.Model;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using ProxyLicensingService.LicensingAPI.Application.Shared;
using ProxyLicensingService.LicensingAPI.Infrastructure.Context;

namespace ProxyLicensingService.LicensingAPI.Infrastructure.Operations.Services
{
    public class LicenseServiceRepository : ILicenseServiceRepository
    {
        /// <summary>
        /// Shared by every method, so entities tracked by one call stay tracked for later calls on
        /// this instance until a transactional method clears the tracker.
        /// </summary>
        private BaseDbContext _context;

        public LicenseServiceRepository(BaseDbContext context)
        {
            _context = context;
        }

        public async Task<License> GetLicenseAsync(int licenseId)
        {
            // Products are not included here, so the following LoadProductsAsync call is what
            // populates license.Products for product-line licenses.
            License? license = await _context.Licenses
                .Where(l => l.Id == licenseId)
                .FirstOrDefaultAsync();

            await LoadProductsAsync(license);

            return license;
        }

        public async Task<License> GetLicenseWithFeatureConsumptionsAsync(int licenseId)
        {
            License? license = await _context.Licenses
                .Include(l => l.FeatureConsumptions)
                .Where(l => l.Id == licenseId)
                .FirstOrDefaultAsync();

            await LoadProductsAsync(license);

            return license;
        }

        public async Task<List<License>> GetLicensesWithFeatureConsumptionsAsync()
        {
            // Loads every license with its feature consumptions, then fetches products for all
            // product-line licenses in one query instead of one per license.
            List<License> licenses = await _context.Licenses
                  .Include(l => l.FeatureConsumptions)
                  .ToListAsync();

            await LoadProductsAsync(licenses);

            return licenses;
        }

        public async Task<DateTime?> GetOldestBorrowTimeAsync()
        {
            // Ascending order makes the first row the earliest borrow time; with no registrations
            // the result is null.
            LicenseRegistration? oldest = await _context.LicenseRegistrations
                .OrderBy(l => l.BorrowTime)
                .FirstOrDefaultAsync();

            return oldest?.BorrowTime;
        }

        public async Task<License?> UpdateLicenseAsync(int licenseId, Action<License> updateLicense)
        {
            License license = await _context.Licenses
                .Include(l => l.FeatureConsumptions)
                .Where(l => l.Id == licenseId)
                .FirstOrDefaultAsync();

            await LoadProductsAsync(license);

            // The caller's changes are made on tracked entities, so SaveChangesAsync detects and
            // writes them without an explicit Update call.
            updateLicense(license);

            await _context.SaveChangesAsync();

            return license;
        }

        public async Task<License?> CreateLicenseAsync(License license)
        {
            var entry = await _context.Licenses.AddAsync(license);

            await _context.SaveChangesAsync();

            return entry.Entity;
        }

        public async Task<License> UpdateConsumptionAsync(int licenseId, Func<License, bool> operationInsideTransaction)
        {
            try
            {
                // Serializable isolation keeps the read-modify-write below from interleaving with
                // another writer on the same rows.
                await using var transaction = await _context.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable);


                // Without clearing, the query would hand back already tracked instances with their
                // old values instead of the rows just read, and pending changes from earlier calls
                // would also be saved.
                _context.ChangeTracker.Clear();

                License license = await _context.Licenses
                    .Include(l => l.FeatureConsumptions)
                    .Where(c => c.Id == licenseId)
                    .FirstOrDefaultAsync();

                await LoadProductsAsync(license);

                // Invoke the operation inside the transaction
                if (operationInsideTransaction(license))
                {
                    await _context.SaveChangesAsync();

                    await transaction.CommitAsync();

                    return license;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        public async Task<License> UpdateConsumptionAsync(int licenseId, int consumption, string product, Dictionary<string, int> featureConsumptionsByName)
        {
            // Each time the delegate handed to Retrier.Execute runs, it opens a new transaction
            // and re-reads the license, so increments are recomputed from fresh values.
            return await Retrier.Execute(async () =>
            {
                await using var transaction = await _context.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable);

                _context.ChangeTracker.Clear();
                License license = await _context.Licenses
                    .Include(l => l.FeatureConsumptions)
                    .Where(c => c.Id == licenseId)
                    .FirstOrDefaultAsync();

                await LoadProductsAsync(license);

                // Product names match case-insensitively, while feature names below match with
                // plain case-sensitive equality.
                LicenseProducts? thisProduct = license.Products.FirstOrDefault(x => string.Equals(x.Product, product, StringComparison.OrdinalIgnoreCase));

                // A product-line license with no matching product returns null before any change;
                // the uncommitted transaction is discarded.
                if (license.ArticleCode.IsProductLine() && thisProduct == null)
                {
                    return null;
                }

                // Example: consumption 5 on a product at 100 pages gives 105, and its cached
                // counter grows by the same 5.
                if (thisProduct != null)
                {
                    thisProduct.PagesConsumed += consumption;
                    thisProduct.CachedPagesConsumed += consumption;
                }

                // Each entry adds its count to the existing feature row, or creates a new row
                // starting at that count; for instance {"Scan": 3} raises an existing Scan from 10
                // to 13.
                foreach (var feature in featureConsumptionsByName)
                {
                    var thisFeature = license.FeatureConsumptions.FirstOrDefault(x => x.Feature == feature.Key);

                    if (thisFeature != null)
                    {
                        thisFeature.PagesConsumed += feature.Value;
                    }
                    else
                    {
                        license.FeatureConsumptions.Add(new FeatureConsumption
                        {
                            Feature = feature.Key,
                            PagesConsumed = feature.Value
                        });
                    }
                }

                // The license totals grow even for licenses that are not product lines and
                // therefore have no product row.
                license.PagesConsumed += consumption;
                license.CachedPagesConsumed += consumption;

                await _context.SaveChangesAsync();

                await transaction.CommitAsync();

                return license;
            }, 20, 20);
        }

        public async Task<List<LicenseRegistration>> GetLicenseRegistrationsAsync()
        {
            return await _context.LicenseRegistrations.ToListAsync();
        }

        public async Task<List<OfflineRegistration>> GetOfflineRegistrationsAsync()
        {
            return await _context.OfflineRegistrations.ToListAsync();
        }

        public async Task<bool> LicenseRegistrationExistsAsync(int licenseId)
        {
            return await _context.LicenseRegistrations
                 .AnyAsync(lr => lr.LicenseId == licenseId);
        }

        public async Task<bool> OfflineRegistrationExistsAsync(int licenseId)
        {
            return await _context.OfflineRegistrations
                 .AnyAsync(lr => lr.LicenseId == licenseId);
        }

        public async Task<LicenseRegistration> GetLicenseRegistrationAsync(int licenseId)
        {
            return await _context.LicenseRegistrations
                 .Where(lr => lr.LicenseId == licenseId)
                 .FirstOrDefaultAsync();
        }

        public async Task<LicenseRegistration> GetLicenseRegistrationAsync(string licenseKey)
        {
            return await _context.LicenseRegistrations
                 .Where(lr => lr.LicenseKey == licenseKey)
                 .FirstOrDefaultAsync();
        }

        public async Task<OfflineRegistration> GetOfflineRegistrationAsync(int licenseId)
        {
            return await _context.OfflineRegistrations
                 .Where(lr => lr.LicenseId == licenseId)
                 .FirstOrDefaultAsync();
        }

		public async Task<OfflineRegistration> GetOfflineRegistrationIncludeLicenseAndFeatureConsumptionsAsync(int licenseId)
		{
			// Includes the license and its feature consumptions, then loads products for that
			// license; a missing registration passes null, which LoadProductsAsync ignores.
			var offlineRegistration = await _context.OfflineRegistrations
				.Include(or => or.License)
                .ThenInclude(l => l.FeatureConsumptions)
				.FirstOrDefaultAsync(or => or.LicenseId == licenseId);

            await LoadProductsAsync(offlineRegistration?.License);

            return offlineRegistration;
		}


        public async Task<IEnumerable<LicenseRegistration>> GetAllLicenseRegistrationsAsync()
        {
            return await _context.LicenseRegistrations
                .Include(x => x.License)
                .ToListAsync();
        }

        public async Task<IEnumerable<OfflineRegistration>> GetAllOfflineRegistrationsAsync()
        {
            return await _context.OfflineRegistrations
                .Include(x => x.License)
                .ToListAsync();
        }

        public async Task<LicenseRegistration> CreateLicenseRegistrationAsync(LicenseRegistration licenseRegistration)
        {
            var entry = await _context.LicenseRegistrations.AddAsync(licenseRegistration);

            await _context.SaveChangesAsync();

            return entry.Entity;
        }

        public async Task<OfflineRegistration> CreateOfflineRegistrationAsync(OfflineRegistration offlineRegistration)
        {
            var entry = await _context.OfflineRegistrations.AddAsync(offlineRegistration);

            await _context.SaveChangesAsync();

            return entry.Entity;
        }

        public async Task<bool> UpdateLicenseRegistrationAsync(int licenseId, Action<LicenseRegistration> update)
        {
            // Runs without a transaction and uses the first registration for the license id.
            LicenseRegistration registration = await GetLicenseRegistrationAsync(licenseId);

            update(registration);

            // Update marks the registration as modified, so all its columns are written.
            _context.Update(registration);

            return await _context.SaveChangesAsync() > 0;
        }

        public async Task<bool> UpdateOfflineRegistrationAsync(int licenseId, Action<OfflineRegistration> update)
        {
            // Checked once before the transactional attempts, so a missing registration raises
            // InvalidOperationException instead of reaching the update delegate.
            if (!await OfflineRegistrationExistsAsync(licenseId))
            {
                throw new InvalidOperationException($"Offline registration not found for license {licenseId}");
            }

            return await Retrier.Execute(async () =>
            {
                await using var transaction = await _context.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable);

                // Clearing first ensures the registration, license and products loaded below come
                // from the database inside this transaction.
                _context.ChangeTracker.Clear();

                OfflineRegistration offlineRegistration = await GetOfflineRegistrationIncludeLicenseAndFeatureConsumptionsAsync(licenseId);

                update(offlineRegistration);

                // Update walks the loaded graph, so the license, its feature consumptions and
                // products are also marked for saving along with the registration.
                _context.Update(offlineRegistration);

                int committed = await _context.SaveChangesAsync();

                // True when at least one row was written; the transaction is committed either way.
                bool updated = committed > 0;

                await transaction.CommitAsync();

                return updated;
            }, 20, 20);
        }

        public async Task<bool> RemoveLicenseWithRegistrationsAsync(int licenseId)
        {
            License license = await _context.Licenses
                .Where(l => l.Id == licenseId)
                .FirstOrDefaultAsync();
            // Both removals are saved by one SaveChangesAsync call, which EF Core applies in a
            // single transaction.
            _context.Licenses.Remove(license);

            LicenseRegistration registration = await _context.LicenseRegistrations
                .Where(l => l.LicenseId == licenseId)
                .FirstOrDefaultAsync();
            _context.LicenseRegistrations.Remove(registration);

            // True when at least one row was deleted.
            return await _context.SaveChangesAsync() > 0;
        }

        public async Task<bool> RemoveLicenseWithOfflineRegistrationsAsync(int licenseId)
        {
            License license = await _context.Licenses
                .Where(l => l.Id == licenseId)
                .FirstOrDefaultAsync();
            _context.Licenses.Remove(license);

            OfflineRegistration offlineRegistration = await _context.OfflineRegistrations
                .Where(l => l.LicenseId == licenseId)
                .FirstOrDefaultAsync();
            _context.OfflineRegistrations.Remove(offlineRegistration);

            return await _context.SaveChangesAsync() > 0;
        }

        public async Task<CachedToken> CreateCachedTokenAsync(CachedToken token)
        {
            var entry = await _context.CachedTokens.AddAsync(token);
            await _context.SaveChangesAsync();
            return entry.Entity;
        }

        public async Task<CachedToken> GetCachedTokenAsync(int licenseId)
        {
            return await _context.CachedTokens
                 .Where(ct => ct.LicenseId == licenseId)
                 .FirstOrDefaultAsync();
        }

        public async Task<bool> RemoveCachedTokenAsync(string id)
        {
            // Tokens are looked up by their string id, not by license id as in
            // GetCachedTokenAsync.
            CachedToken cachedToken = await _context.CachedTokens
                .Where(t => t.Id == id)
                .FirstOrDefaultAsync();
            // A missing token returns false without touching the database again.
            if (cachedToken is null)
                return false;
            _context.CachedTokens.Remove(cachedToken);

            return await _context.SaveChangesAsync() > 0;
        }

		/// <summary>
		/// Non-product-line and null licenses are skipped, so their Products stay unloaded.
		/// </summary>
		private async Task LoadProductsAsync(License? license)
		{
			if (license is null || !license.ArticleCode.IsProductLine())
				return;

			// LoadAsync only tracks the products; the license must already be tracked for EF Core
			// to attach them to license.Products.
			await _context.LicenseProducts.Where(x => x.LicenseId == license.Id).LoadAsync();
		}

		private async Task LoadProductsAsync(List<License> licenses)
        {
            // Example: licenses 3 (product line) and 7 (not) give [3], and only products of
            // license 3 are queried.
            List<int> productLineIds = licenses
                .Where(l => l.ArticleCode?.IsProductLine() == true)
                .Select(l => l.Id)
                .ToList();

            // An empty list, or one with no product-line licenses, issues no query.
            if (productLineIds.Count == 0)
                return;

            await _context.LicenseProducts
                .Where(x => productLineIds.Contains(x.LicenseId))
                .LoadAsync();
        }



	}

}
