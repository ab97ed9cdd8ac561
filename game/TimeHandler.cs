/*
 * Reads the current time from the network at startup into GameStartTime. Initialize queues an HTTP
 * GET as AddToQueueAsFirst and parses its Date header; any error or a 10-second timeout logs and
 * queues the backup request the same way. If the backup also fails, a two-choice message offers
 * quitting or calling Initialize again.
 */
using System;
using System.Net;
using System.Globalization;
using UniRx;
using UnityEngine;
using Zenject;

public class TimeHandler : IInitializable
{
    [Inject] private CommandHandler _ch;

    private DateTime GameStartTime;

    /// <summary>
    /// The two network-time sources: a page whose Date header gives the time, and the backup whose text
    /// past its first two characters is milliseconds since 1970.
    /// </summary>
    public static string TimeUrl = "http://www.microsoft.com";
    public static string BackupTimeUrl = "http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1";

    public void Initialize()
    {
        var myHttpWebRequest = (HttpWebRequest)WebRequest.Create(TimeUrl);
        myHttpWebRequest.Method = "GET";
        myHttpWebRequest.Accept = "text/html, application/xhtml+xml, */*";
        myHttpWebRequest.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; Trident/6.0)";
        myHttpWebRequest.ContentType = "application/x-www-form-urlencoded";
        myHttpWebRequest.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel
            .NoCacheNoStore); //不从Cache中读取

        // Timeout comes after Do, so a slow response, as well as a missing or unparsable header,
        // ends in DoOnError.
        _ch.ExecuteCommand(
            myHttpWebRequest.GetResponseAsObservable()
                .Do(a =>
                {
                    // AssumeUniversal converts to local time, so GameStartTime is local. The response
                    // is disposed once its header is read.
                    using (a)
                        GameStartTime = DateTime.ParseExact(a.Headers["date"],
                            "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                            CultureInfo.InvariantCulture.DateTimeFormat,
                            DateTimeStyles.AssumeUniversal);
                    Debug.Log(GameStartTime.ToLongTimeString());
                })
                .Timeout(TimeSpan.FromSeconds(10))
                .DoOnSubscribe(() => Debug.Log("GettingTime"))
                .DoOnError(e =>
                {
                    Debug.Log(e);
                    // This hook runs before CommandHandler's removal hook, so the failing request
                    // is still the head when the backup is queued; Insert(1) places the backup
                    // next, and it starts as the failed one is removed.
                    BackupGetTimeMethod();
                }).AsUnitObservable(),
            CommandHandler.ExecuteType.AddToQueueAsFirst);
    }

    private void BackupGetTimeMethod()
    {
        _ch.ExecuteCommand(ObservableWWW.Get(BackupTimeUrl)
            .Timeout(TimeSpan.FromSeconds(10))
            .Do(a =>
            {
                // The epoch is converted to local time before adding, so the result is local like
                // that of the primary path.
                GameStartTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))
                    .AddMilliseconds(Convert.ToDouble(a.Substring(2)));
                Debug.Log(GameStartTime.ToLongTimeString());
            })
            .DoOnSubscribe(() => Debug.Log("Use Backup Method To Get Time"))
            .DoOnError(e =>
            {
                MessageBroker.Default.Publish(new MessageManager.TwoChoiceMessage
                {
                    Message = "网络连接失败……",
                    ChoiceATitle = "退出",
                    ChoiceAAction = () => Application.Quit(),
                    ChoiceBTitle = "重试",
                    ChoiceBAction = () =>
                    {
                        // Initialize runs while suspended, so its queue insert starts nothing by
                        // itself; Resume then starts whatever is at the head.
                        _ch.Suspend();
                        Initialize();
                        _ch.Resume();
                    },
                    ExecuteType = CommandHandler.ExecuteType.AddToQueueAsFirst
                });
            }).AsUnitObservable(), CommandHandler.ExecuteType.AddToQueueAsFirst);
    }
}
