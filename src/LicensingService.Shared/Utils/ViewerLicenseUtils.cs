/*
 * Defines the shared static list of viewer features, each with a FeatureId that is a distinct
 * power of two from 1 to 2048 and a credit cost of zero. Because of those ids, any set of features
 * sums to a unique mask value.
 */
using System.Collections.Generic;
using LicensingService.Shared.Utils.Model;

namespace LicensingService.Shared.Utils;

public static class ViewerLicenseUtils
{
    /// <summary>
    /// Example: AnnotationReading, AnnotationAdding and Redaction give 1 + 2 + 2048 = 2051, and no
    /// other combination of these ids yields 2051.
    /// </summary>
    public static readonly List<ViewerFeature> ViewerFeatures = new()
    {
        new() { FeatureName = "AnnotationReading", FeatureId = 1, CreditCost = 0 },
        new() { FeatureName = "AnnotationAdding", FeatureId = 2, CreditCost = 0 },
        new() { FeatureName = "AnnotationUpdating", FeatureId = 4, CreditCost = 0 },
        new() { FeatureName = "AnnotationDeleting", FeatureId = 8, CreditCost = 0 },
        new() { FeatureName = "AnnotationHistory", FeatureId = 16, CreditCost = 0 },
        new() { FeatureName = "FormFieldFilling", FeatureId = 32, CreditCost = 0 },
        new() { FeatureName = "AutomatedTextProcessing", FeatureId = 64, CreditCost = 0 },
        new() { FeatureName = "PageAdding", FeatureId = 128, CreditCost = 0 },
        new() { FeatureName = "PageDeleting", FeatureId = 256, CreditCost = 0 },
        new() { FeatureName = "PageRotation", FeatureId = 512, CreditCost = 0 },
        new() { FeatureName = "DocumentMerging", FeatureId = 1024, CreditCost = 0 },
        new() { FeatureName = "Redaction", FeatureId = 2048, CreditCost = 0 }
    };
        
}
