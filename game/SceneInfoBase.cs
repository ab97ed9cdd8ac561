/*
 * Abstract asset base that carries a single GameObject reference, SceneGo.
 */
using UnityEngine;

public abstract class SceneInfoBase : ScriptableObject
{
	public GameObject SceneGo;
}
