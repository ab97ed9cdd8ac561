/*
 * Holds a reference to a UI Image and has an OnEnable with an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class randomShowOnEnable : MonoBehaviour
{
    public Image img;

    private void OnEnable()
    {


    }


}
