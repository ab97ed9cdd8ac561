/*
 * Tap mini-game driven by a progress value jdv, shown on a slider. Each accepted ClickBtn adds
 * 0.2, and Update drains it by 0.1 per second. iscan blocks taps while a 0.5-second pose animation
 * plays. Reaching 1 while target is active ends the game and shows g5 and nextgo. Reaching 1 while
 * target is inactive shows g3 and tweens jdv back to 0 over 5 seconds before taps resume. The
 * first time Update finds target active with progress above 0, it clears all tweens, resets
 * progress and makes g4 the idle pose.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using DG.Tweening;

public class YwqzGame : MonoBehaviour
{
    public bool iscan = true;
    public float jdv=0;
    public Slider sl;
    public GameObject target;
    public GameObject g1;
    public GameObject g2;
    public GameObject g3;
    public GameObject g4;
    public GameObject g5;
    public bool isOver = false;
    /// <summary>
    /// Empty object created in Start and destroyed in OnDestroy. Its local-x tween only serves as a
    /// 0.5-second timer for the animation callbacks.
    /// </summary>
    GameObject t;
    public GameObject nextgo;
    /// <summary>
    /// Set the first time target is seen active, so the reset in Update runs at most once per
    /// component.
    /// </summary>
    private bool isgw;
    // Start is called before the first frame update
    void Start()
    {
        UpdateSliderShow();
        t = new GameObject("t");
    }
    private void OnDestroy()
    {
        Destroy(t);
    }

    public  void ClickBtn()
    {
        if (isOver)
        {
            return;
        }
        if (!iscan)
        {
            return;
        }
        if (target.activeSelf)
        {
            g1.SetActive(false);
            iscan = false;
            // Without draining, five accepted taps reach 1 (0.2, 0.4, 0.6, 0.8, 1.0). Each tap
            // after the first comes only after the 0.5-second animation.
            jdv += 0.2f;
            if (jdv >= 1)
            {
                isOver = true;
                jdv = 1;
                g1.SetActive(false);
                g2.SetActive(false);
                g3.SetActive(false);
                g4.SetActive(false);
                g5.SetActive(true);
                nextgo.SetActive(true);
            }
            else
            {
                Ani2();
            }
        }
        else
        {
            iscan = false;
            jdv += 0.2f;
            if (jdv >= 1)
            {
                jdv = 1;
                g1.SetActive(false);
                g3.SetActive(true);
                // Tweens jdv itself from its current value of 1 down to 0 over 5 seconds while
                // Update also subtracts. iscan stays false until this tween completes.
                DOTween.To(() => jdv, x => jdv = x, 0, 5).OnComplete(delegate ()
                {
                    iscan = true;
                    g3.SetActive(false);
                    g1.SetActive(true);
                });
            }
            else
            {
                Ani1();
            }
           
        }
        UpdateSliderShow();
      
    }
    void UpdateSliderShow()
    {
        sl.value = jdv;
    }
    void Ani1()
    {
        g1.SetActive(false);
        g2.SetActive(true);
        t.transform.DOLocalMoveX(1, 0.5f).OnComplete(delegate ()
        {
            g2.SetActive(false);
            g1.SetActive(true);
            iscan = true;
        });
    }
    void Ani2()
    {
        g1.SetActive(false);
        g4.SetActive(false);
        g2.SetActive(true);
        t.transform.DOLocalMoveX(1, 0.5f).OnComplete(delegate ()
        {
            g2.SetActive(false);
            g4.SetActive(true);
            iscan = true;
        });
    }
    // Update is called once per frame
    void Update()
    {
        UpdateSliderShow();
        if (!isOver)
        {
            if (jdv > 0)
            {
                // Drains 0.1 per second. For example, 0.6 falls to about 0.5 after one second
                // without taps, and it can end slightly below 0 on the last frame.
                jdv -= Time.deltaTime / 10;
                if (target.activeSelf)
                {
                    if (!isgw)
                    {
                        isgw = true;
                        iscan = true;
                        // Clear(false) kills every active DOTween tween, not just this
                        // component's, including t's timer and the 5-second drain. Their callbacks
                        // that restore iscan never run, so iscan is set true here instead.
                        DOTween.Clear(false);
                        jdv = 0;
                        g1.SetActive(false);
                        g2.SetActive(false);
                        g3.SetActive(false);
                        g4.SetActive(true);
                    }
                }
            }
        }
       
    }
}
