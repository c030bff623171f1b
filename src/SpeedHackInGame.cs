/*
 * Starts speed-hack detection when the scene starts. On detection, it queues a "Speed Hack"
 * message for the menu and leaves the match through PauseSystem.
 */
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

public class SpeedHackInGame : MonoBehaviour
{
    private void Start()
    {
        SpeedHackDetector.StartDetection(SpeedHack);
    }

    private void SpeedHack()
    {
        SendMessageToMenu.SendMessage("Speed Hack");
        PauseSystem.instance.OnExit();
    }
}
