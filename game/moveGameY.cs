/*
 * Sets the ui transform's local y to minus the given value, keeps its x, and sets z to 0.
 */
using UnityEngine;

public class moveGameY : MonoBehaviour
{
    public Transform ui;
    public void MoveGameY(float value)
    {
        ui.localPosition=new Vector3(ui.localPosition.x,-value);
    }


}
