/*
 * Zenject installer for the start scene. It binds StartSceneManager.Settings as a single instance
 * built with the asset's target scene index as its constructor argument.
 */
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "StartSceneInstaller", menuName = "Installers/StartSceneInstaller")]
public class StartSceneInstaller : ScriptableObjectInstaller<StartSceneInstaller>
{
    public StartSceneManager.Settings StartSceneSettings;
    
    public override void InstallBindings()
    {
        Container.Bind<StartSceneManager.Settings>().AsSingle().WithArguments(StartSceneSettings.TargetSceneIndex);
    }
}
