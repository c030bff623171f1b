using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The view ids of the players' controllers in the scene.
/// </summary>
public class ControllersList : MonoBehaviour
{
    public static ControllersList instance;

    public List<int> controllers = new List<int>();

    private void Awake()
    {
        instance = this;
    }

    public void AddController(int viewID)
    {
        controllers.Add(viewID);
    }
}
