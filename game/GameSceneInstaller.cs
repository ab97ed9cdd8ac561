/*
 * Zenject installer for the game scene. It registers the level managers, the inventory manager and
 * the talk manager as single instances, and takes the scene manager from a component in the scene
 * hierarchy.
 */
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "GameSceneInstaller", menuName = "Installers/GameSceneInstaller")]
public class GameSceneInstaller : ScriptableObjectInstaller<GameSceneInstaller>
{
    public GameObject TutorialLevel;
    public GameObject NomalLevel;

    public SceneInfo LevelInfo;
    
    public override void InstallBindings()
    {
        // TeachLevelManager gets the two level prefabs and the level info as constructor
        // arguments. NonLazy builds it, and LevelManager below, at install time rather than on
        // first request.
        Container.BindInterfacesAndSelfTo<TeachLevelManager>().AsSingle().WithArguments(TutorialLevel, NomalLevel, LevelInfo).NonLazy();
        Container.BindInterfacesAndSelfTo<LevelManager>().AsSingle().NonLazy();
        Container.Bind<GameSceneManager>().FromComponentInHierarchy().AsSingle();
        Container.BindInterfacesAndSelfTo<InventoryManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<TalkManager>().AsSingle();
    }
}
