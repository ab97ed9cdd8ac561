/*
 * Level asset created from the editor menu that adds a Level number to SceneInfoBase.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "创建关卡")]
public class SceneInfo : SceneInfoBase
{
    public int Level;
}
