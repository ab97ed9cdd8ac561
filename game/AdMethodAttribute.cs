/*
 * Tags static methods with an ad handler kind, a brand and an index. AdvertismentManager finds
 * them by reflection and invokes each one by its kind, and one method may carry several tags.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class AdMethodAttribute : Attribute {
    public enum MethodType {
        AdInit,
        BannerInit,
        FullscreenVideoInit,
        RewardVideoInit,
        InterstitialInit,
        FeedInit,
        BannerShow,
        BannerHide,
        FullscreenVideoShow,
        RewardVideoShow,
        InterstitialShow,
        FeedShow,
        FeedHide,
    };

    /// <summary>
    /// methodIndex defaults to 0. Because keys compare by value, the index is what lets one brand
    /// register several handlers of the same Type.
    /// </summary>
    public AdMethodAttribute(MethodType type, string brand, int methodIndex = 0) {
        this.Type = type;
        this.Brand = brand;
        this.Index = methodIndex;
    }

    public MethodType Type { get; }
    public string Brand { get; }
    public int Index { get; }
}
