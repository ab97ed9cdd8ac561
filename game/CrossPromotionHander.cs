/*
 * Cross-promotion settings, started once the ad weights are known.
 */
using MyServerClient;
using Newtonsoft.Json;

public static class CrossPromotionHander
{
    /// <summary>
    /// The server's cross-promotion settings as it sent them; null until they arrive, or when asking failed.
    /// </summary>
    public static string Settings;

    public static void Initialize()
    {
        // Asked the way AdvertismentManager.InitProb asks for the ad weights; any failure keeps none.
        ClientController.SendRequest(new MySocketRequest {
            REQUEST_ID = 8,
            REQUEST_CONTENT = JsonConvert.SerializeObject(new MessageRequestFormat {
                REQUEST_ID = 0,
                REQUEST_CONTENT = "HSQLB_CROSSPROMOTION_IOS"
            })
        }, () => Settings = null, (resp) => {
            Settings = resp.RESPONSE_ID == 1 ? resp.RESPONSE_CONTENT : null;
        }, () => Settings = null);
    }
}
