/*
 * Completion check that requires the same Sprite as CorrectSprite: it checks the Image when one is
 * assigned, otherwise the SpriteRenderer, which must then be set.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SpriteCheck : MonoBehaviour,INodeCompletionCheck
{

    public Image image;
    public SpriteRenderer spriteRenderer;
    public Sprite CorrectSprite;
    public bool Check()
    {
        if (!image)
        {
            return spriteRenderer.sprite == CorrectSprite;
        }
        else
        {
            return image.sprite == CorrectSprite;   
        }
    }

    public string GetTypeName()
    {
        return "密码相关/图片检测";
    }
}
