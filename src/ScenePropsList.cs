/*
 * Holds the scene's prop objects and a maxDisableProps count, reachable through a static instance
 * set in Awake.
 */
using UnityEngine;

public class ScenePropsList : MonoBehaviour
{
    public GameObject[] props;
    public int maxDisableProps = 0;

    public static ScenePropsList instance;
    private void Awake() 
    {
        instance = this;
    }
}
