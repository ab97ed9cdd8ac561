using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Zenject;
public class TextSetHHHHH : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
            // Forces the built-in Arial at size 50 on this object's Text when it starts.
            GetComponent<Text>().font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        GetComponent<Text>().fontSize = 50;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
