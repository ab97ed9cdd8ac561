/*
 * The first four enables each move WeiBa down 50 units, 200 in all; later enables activate
 * DianjiWeiBa instead. The count is not saved.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class HouziZhangWeiBa : MonoBehaviour
{
    public RectTransform WeiBa;
    int count;

    public GameObject DianjiWeiBa;
    private void OnEnable()
    {
        if (count < 4)
        {
            WeiBa.anchoredPosition = new Vector2(WeiBa.anchoredPosition.x, WeiBa.anchoredPosition.y - 50);
        }else
        {
            DianjiWeiBa.SetActive(true);
        }
        count++;
    }
}
