/*
 * Each enable has a one-in-three chance to activate one random entry of gos.
 */
using UnityEngine;

public class CQRandomActiveGo : MonoBehaviour
{

    public GameObject[] gos;

    private void OnEnable()
    {
        if(Random.Range(0,3) == 0){
          gos[Random.Range(0,gos.Length)].SetActive(true);
        }
    }
}
