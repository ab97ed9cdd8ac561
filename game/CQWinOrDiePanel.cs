/*
 * End-of-level panel. Each enable hides TipPanel and shows LookADButton only when a TipInfo exists
 * for the current level. Clicking that button opens TipPanel.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class CQWinOrDiePanel : MonoBehaviour
{
    [Inject]
    LevelManager _lm;

    private bool canLoadAd = true;
    public GameObject LookADButton;
    public GameObject TipPanel;
    private void OnEnable()
    {
        TipPanel.SetActive(false);
        // The look-ad button shows only when this level has a TipInfo.
        LookADButton.SetActive(Resources.Load<TipInfo>("Tips/" + _lm.nowlevel) != null);
    }
    private void Awake()
    {
    }

    IEnumerator WaitForThreeMin()
    {
        yield return new WaitForSeconds(300f);
    }
    public void OnLookADButtonClicked()
    {
        // Only activates the panel; no ad call is made here.
        TipPanel.SetActive(true);
    }


}
