/*
 * Picks the hand material from the saved "SelectSkin" index. Values 0–4 use the same index, 5 and
 * 12 use 4, 6 and 7 use 2, and 10 and 11 use 3. Any other value, such as 8, 9 or above 12, leaves
 * the model's material unchanged.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SetHandSkin : MonoBehaviour 
{
    public Material[] skins;
    public Renderer model;

    private void Start()
    {
        if (ObscuredPrefs.GetInt("SelectSkin", 0) <= 4)
            model.material = skins[ObscuredPrefs.GetInt("SelectSkin", 0)];
        else if (ObscuredPrefs.GetInt("SelectSkin", 0) == 5 || ObscuredPrefs.GetInt("SelectSkin", 0) == 12)
            model.material = skins[4];
        else if (ObscuredPrefs.GetInt("SelectSkin", 0) == 6 || ObscuredPrefs.GetInt("SelectSkin", 0) == 7)
            model.material = skins[2];
        else if (ObscuredPrefs.GetInt("SelectSkin", 0) == 10 || ObscuredPrefs.GetInt("SelectSkin", 0) == 11)
            model.material = skins[3];
    }
}
