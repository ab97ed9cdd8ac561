/*
 * While CanClick holds, each enable of this object turns ZhiZhen 100 degrees further about its
 * local z axis and counts the turn. On the eighth turn it swaps TianKong, Yun1, Yun2 and YuanJing
 * to their WanShang_ sprites and shows Mengban, DianMen and DengLong. It hides MuQin, ClickMom,
 * ClickDoorLose, Chairs and Armrest, then clears CanClick so later enables do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ZhiZhenRotation : MonoBehaviour
{
    public RectTransform ZhiZhen;
    public Image TianKong;
    public Image Yun1;
    public Image Yun2;
    public Image YuanJing;
    public Sprite WanShang_TianKong;
    public Sprite WanShang_Yun1;
    public Sprite WanShang_Yun2;
    public Sprite WanShang_YuanJing;
    public GameObject MuQin;
    public GameObject DianMen;
    public GameObject DengLong;
    public GameObject Mengban;
    public GameObject ClickMom;
    public GameObject ClickDoorLose;
    public GameObject Chairs;
    public GameObject Armrest;
    private bool CanClick = true;
    private int ClickCount = 0;

    private void OnEnable()
    {
        if (CanClick)
        {
            // Example: after eight enables the z angle has grown by 800 degrees, which is two full
            // turns plus 80.
            ZhiZhen.localEulerAngles = new Vector3(ZhiZhen.localEulerAngles.x, ZhiZhen.localEulerAngles.y, ZhiZhen.localEulerAngles.z + 100);
            ClickCount += 1;
            if (ClickCount == 8)
            {
                TianKong.GetComponent<Image>().sprite = WanShang_TianKong;
                Yun1.GetComponent<Image>().sprite = WanShang_Yun1;
                Yun2.GetComponent<Image>().sprite = WanShang_Yun2;
                YuanJing.GetComponent<Image>().sprite = WanShang_YuanJing;
                Mengban.SetActive(true);
                MuQin.SetActive(false);
                DianMen.SetActive(true);
                DengLong.SetActive(true);
                ClickMom.SetActive(false);
                ClickDoorLose.SetActive(false);
                Chairs.SetActive(false);
                Armrest.SetActive(false);
                CanClick = false;
            }
        }
    }

    void Update()
    {
    }
}
