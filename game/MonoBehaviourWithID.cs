/*
 * Abstract base for components that carry an IDRecorder field named ID.
 */
using UnityEngine;

public abstract class MonoBehaviourWithID : MonoBehaviour
{
    public IDRecorder ID;
}
