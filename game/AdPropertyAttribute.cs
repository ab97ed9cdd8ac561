/*
 * Tags static properties with a readiness kind, a brand and an index, so AdvertismentManager can
 * collect them by reflection.
 */
using System;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public class AdPropertyAttribute : Attribute {
    public enum MethodType {
        InterstitialReady,
        FeedReady
    };

    public AdPropertyAttribute(MethodType type, string brand, int methodIndex = 0) {
        this.Type = type;
        this.Brand = brand;
        this.Index = methodIndex;
    }

    public MethodType Type { get; }
    public string Brand { get; }
    public int Index { get; }
}
