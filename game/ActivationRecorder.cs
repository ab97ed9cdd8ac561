/*
 * Keeps a GameObject's active state in saved data and mirrors it onto companion objects.
 * CheckActivation reads the stored flag, with DefaultActivation as the fallback. It reads system
 * data when the ID is unique and per-save-slot temp data otherwise. SetActive writes to that same
 * store and then applies the state. Either way, PairGos follow the state and AdverseGos take the
 * opposite.
 */
using UnityEngine;
using Zenject;

public class ActivationRecorder : MonoBehaviourWithID
{
    public bool DefaultActivation;
    public GameObject[] PairGos, AdverseGos;
    [Inject]
    SQLHandler _sh;

    public virtual void CheckActivation()
    {
        bool isActive;
        if (ID.IsUnique)
        {
            isActive = _sh.GetSystemData(ID.ID, DefaultActivation);
        }
        else
        {
            isActive = _sh.GetTempData(ID.ID, DefaultActivation, ID.SaveSlotID);
        }
        gameObject.SetActive(isActive);
        System.Array.ForEach(PairGos, n => n.SetActive(isActive));
        System.Array.ForEach(AdverseGos, n => n.SetActive(!isActive));
    }
    public virtual void SetActive(bool active)
    {
        if (ID.IsUnique)
        {
            _sh.SetSystemData(ID.ID,active);
        }
        else
        {
            _sh.SetTempData(ID.ID,active,ID.SaveSlotID);
        }
        gameObject.SetActive(active);
        System.Array.ForEach(PairGos, n => n.SetActive(active));
        System.Array.ForEach(AdverseGos, n => n.SetActive(!active));
    }
}
