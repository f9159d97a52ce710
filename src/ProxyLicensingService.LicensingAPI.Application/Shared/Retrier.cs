/*
 * Runs an async action, retrying after a fixed delay whenever it throws.
 */
using System;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Shared;

public static class Retrier
{
    public static async Task<T> Execute<T>(Func<Task<T>> action, int retries, int delayMs)
    {
        // retries is the total number of tries: with 3, the third failure is rethrown; with 1 or
        // less, the first one is.
        for (int attempt = 1; ; attempt++)
        {
            try
            {
                return await action();
            }
            catch (Exception) when (attempt < retries)
            {
                await Task.Delay(delayMs);
            }
        }
    }
}
