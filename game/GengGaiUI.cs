/*
 * On enable, finds a toggle under UICanvas and a target under SceneCanvas by fixed child indices
 * and shows the toggle. It then wires the toggle's ActivationAction to activate the target and to
 * deactivate both objects. On destroy, it shows the toggle again if it is hidden and
 * CQ.LoadGameData returns 0 for level24Cleared.
 */
using UnityEngine;

public class GengGaiUI : MonoBehaviour
{
    private void OnEnable()
    {

        // These index paths depend on the exact sibling order in both canvases; reordering
        // children breaks them.
        var uiToggle = GameObject.Find("UICanvas").transform.GetChild(1).GetChild(1).GetChild(4).GetChild(7).gameObject;
        uiToggle.SetActive(true);
        var sceneTarget = GameObject.Find("SceneCanvas").transform.GetChild(1).GetChild(0).GetChild(1).GetChild(1).GetChild(0).gameObject;
        // Existing slots are overwritten rather than appended, so repeated enables do not grow the
        // lists.
        if (uiToggle.GetComponent<ActivationAction>().ActivateGos.Count == 0)
        {
            uiToggle.GetComponent<ActivationAction>().ActivateGos.Add(sceneTarget);
        }
        else
        {
            uiToggle.GetComponent<ActivationAction>().ActivateGos[0] = sceneTarget;
        }


        if (uiToggle.GetComponent<ActivationAction>().DeactivateGos.Count == 0)
        {
            uiToggle.GetComponent<ActivationAction>().DeactivateGos.Add(uiToggle);
            uiToggle.GetComponent<ActivationAction>().DeactivateGos.Add(sceneTarget);
        }
        else
        {
            uiToggle.GetComponent<ActivationAction>().DeactivateGos[0] = uiToggle;
            uiToggle.GetComponent<ActivationAction>().DeactivateGos[1] = sceneTarget;
        }
    }

    private void OnDestroy()
    {
        var uiToggle = GameObject.Find("UICanvas").transform.GetChild(1).GetChild(1).GetChild(4).GetChild(7).gameObject;
        if (!uiToggle.active && CQ.LoadGameData("level24Cleared", 0) == 0)
        {
            uiToggle.SetActive(true);
        }
    }
}
