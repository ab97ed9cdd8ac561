/*
 * Holds an object's string ID, its IsUnique flag and its save slot number.
 */
using UnityEngine;

//每个物体用来记录自己的ID和唯一标识
public class IDRecorder : ScriptableObject
{
    public string ID;

    public bool IsUnique;

    public int SaveSlotID;
}
