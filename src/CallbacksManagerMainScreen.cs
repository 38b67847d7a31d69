/*
 * Each public method is a UI callback that passes one loader from the MainScreenController
 * singleton to its SwitchToGame, always with true as the second argument, so choosing what to load
 * is all this component decides. ActBackToTitle is the exception: it skips the controller and
 * loads the title scene directly by name. The component keeps no state of its own and needs
 * MainScreenController.Instance to be set before any button fires.
 */
using UnityEngine;

/// <summary>
/// Callbacks manager for all interactions in Main Screen.
/// </summary>
public class CallbacksManagerMainScreen : MonoBehaviour
{
    public void ActTrainingRemote1()
    {
        // The loader is named as a method group, so it is handed over as a delegate and not
        // invoked here.
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadTrainingRemote1, true);
    }

    public void ActTrainingRemote2()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadTrainingRemote2, true);
    }

    public void ActTrainingRemote3()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadTrainingRemote3, true);
    }

    public void ActTrainingRemote4()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadTrainingRemote4, true);
    }

    public void ActCrystalCave()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadLightsaberCrystal, true);
    }

    public void ActLightsaberParts()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadLightsaberParts, true);
    }

    public void ActLightsaberAssembly()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadLightsaberAssembly, true);
    }

    public void ActDroidArmy()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadDroidArmy, true);
    }

    public void ActDagobah()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadDagobah, true);
    }

    public void ActVader()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadVader, true);
    }
    
    public void ActEmperor()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadEmperor, true);
    }

    public void ActBB8()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadBB8, true);
    }

    public void ActKyloRen()
    {
        MainScreenController.Instance.SwitchToGame(MainScreenController.Instance.LoadKyloRen, true);
    }

    public void ActBackToTitle()
    {
        // The string must match a scene name in the build settings, or Application.LoadLevel
        // cannot load it.
        Application.LoadLevel ("TitleScreen");
    }
}
