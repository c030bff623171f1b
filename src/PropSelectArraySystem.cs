using UnityEngine;

/// <summary>
/// The props a player can turn into on this map.
/// </summary>
public class PropSelectArraySystem : MonoBehaviour
{
    public PropController.PropsListClass[] propArray;

    public static PropSelectArraySystem instance;

    private void Awake()
    {
        instance = this;
    }

    public int GetProp(string name)
    {
        for (int i = 0; i < propArray.Length; i++)
        {
            if (propArray[i].name == name)
                return i;
        }
        return -1;
    }

    public string GetRandomName()
    {
        return propArray[Random.Range(0, propArray.Length)].name;
    }
}
