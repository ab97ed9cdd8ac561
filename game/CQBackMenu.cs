/*
 * Node action that asks the injected GameSceneManager to show the level select panel, then sets
 * FinishActing.
 */
using Zenject;
using UnityEngine;
public class CQBackMenu : NodeCompleteAction
{
    [Inject]
    GameSceneManager gsm;
    public override string GetTypeName()
    {
        return "沙雕系/返回选关界面";
    }
    public override void OnComplete()
    {
        gsm.ShowSelectPanel();
        FinishActing = true;
    }
}
