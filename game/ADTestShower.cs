/*
 * Node completion action that calls AdvertismentManager.Instance.showInterAD and then immediately
 * sets FinishActing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class ADTestShower : NodeCompleteAction
{
   public override string GetTypeName()
    {
        return "弹出插页广告";
    }
    public override void OnComplete()
    {
        AdvertismentManager.Instance.showInterAD();
        FinishActing= true;
    }
}
