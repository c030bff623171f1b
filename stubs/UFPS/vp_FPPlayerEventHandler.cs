// Stand-in for UFPS's vp_FPPlayerEventHandler: the player's move input value and jump activity.
using UnityEngine;

public class vp_FPPlayerEventHandler : MonoBehaviour
{
    public vp_Value<Vector2> InputMoveVector = new vp_Value<Vector2>();
    public vp_Activity Jump = new vp_Activity();
}

[System.Serializable]
public class vp_Value<V>
{
    V value;
    public void Set(V value) { this.value = value; }
    public V Get() { return value; }
}

[System.Serializable]
public class vp_Activity
{
    public bool Active;

    public bool TryStart()
    {
        if (Active)
            return false;
        return Active = true;
    }

    public void Stop() { Active = false; }
}
