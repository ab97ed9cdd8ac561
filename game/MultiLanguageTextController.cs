/*
 * Writes a MultiLanguageText's current-language string to this object's text component when
 * enabled, or whenever SetText is called.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

//多国语言对于UI上显示文字的控制类
public class MultiLanguageTextController : MonoBehaviour
{
    public MultiLanguageText Text;

    private void OnEnable()
    {
        SetText(Text);
    }

    public void SetText(MultiLanguageText text)
    {
        if (text != null)
        {
            var tmTarget = GetComponent<TMP_Text>();
            var oldTarget = GetComponent<Text>();

            // TextMeshPro wins when both components exist; with neither, nothing is written, but
            // the parent layout is still rebuilt.
            if (tmTarget != null)
            {
                tmTarget.text = text.Text;
            }
            else if (oldTarget != null)
            {
                oldTarget.text = text.Text;
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent as RectTransform);
        }
    }
}
