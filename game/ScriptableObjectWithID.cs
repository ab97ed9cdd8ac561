/*
 * Abstract base for ScriptableObject assets that carry an IDRecorder field named ID.
 */
using UnityEngine;

public abstract class ScriptableObjectWithID : ScriptableObject
{
    public IDRecorder ID;
}
