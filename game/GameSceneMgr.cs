/*
 * Activates the start object on Start, exposes itself through a static instance, and gives UI
 * hooks to show or hide the alert object and to exit through AdvertismentManager.
 */
using UnityEngine;

public class GameSceneMgr : MonoBehaviour
{
    public GameObject startObj;
    public GameObject alertObj;
    public static GameSceneMgr instance;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        startObj.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void exitGame()
    {
        Debug.Log("AdvertismentManager.Instance.exitGame");
        AdvertismentManager.Instance.exitGame();
    }

    public void showAlert()
    {
        alertObj.SetActive(true);
    }

    public void dismissAlert()
    {
        alertObj.SetActive(false);
    }
}
