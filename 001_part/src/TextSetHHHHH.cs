using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Zenject;
public class TextSetHHHHH : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
            // Forces Arial at size 50 on this object's Text when it starts.
            GetComponent<Text>().font = new Font("Arial");
        GetComponent<Text>().fontSize = 50;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
