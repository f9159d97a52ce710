/*
 * Describes one viewer feature by name, numeric id and credit cost.
 */
namespace LicensingService.Shared.Utils.Model
{
    public class ViewerFeature
    {
        public string FeatureName { get; set; }
        public int FeatureId { get; set; }
        public int CreditCost { get; set; }
    }
}
