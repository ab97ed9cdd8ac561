/*
 * On left-button release, clones clickgo under this object at the clicked world x and y.
 */
using UnityEngine;

public class GameMouseClick : MonoBehaviour
{
	public GameObject clickgo;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            var currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var instance = Instantiate(clickgo,transform); //Instantiate(类似克隆）
            // z comes from this object so the clone stays on its plane rather than at the camera's
            // depth.
            instance.transform.position = new Vector3(currentPos.x, currentPos.y, transform.position.z);//点击位置生成物体
        }
    }


}
