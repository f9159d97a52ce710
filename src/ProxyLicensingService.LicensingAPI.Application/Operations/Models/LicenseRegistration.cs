/*
 * Models an online registration that ties a license to a key, a system id and a borrow time.
 */
using System;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Models
{
    public class LicenseRegistration
    {
        public int Id { get; set; }
        public int LicenseId { get; set; }
        public License License { get; set; }
        public string LicenseKey { get; set; }
        public string SystemId { get; set; }
        public DateTime BorrowTime { get; set; }
    }
}
