/*
 * Records how many pages one named feature has consumed under a license, linked through LicenseId
 * and stored as an int column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Models
{
    public class FeatureConsumption
    {
        [Key]
        public int Id { get; set; }

        public string Feature { get; set; }

        public int LicenseId { get; set; }
        public License License { get; set; }

        [Column(TypeName = "int")]
        public int PagesConsumed { get; set; }
    }
}
