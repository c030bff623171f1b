/*
 * Maps a 0–1 slider to quality levels 1–6 and stores the level under "Graphics" in PlayerPrefs.
 */
using UnityEngine;

public class GraphicsSystem : MonoBehaviour
{
    public UISlider slider;
    public UILabel label;

    private void Start()
    {
        // Inverse of SaveGraphics: level 6, the default, gives 1.0 and level 1 gives 0.
        slider.value = (PlayerPrefs.GetInt("Graphics", 6) - 1) * 0.2f;
    }

    public void SaveGraphics(float value)
    {
        // Each 0.2 of slider travel is one level: 0.5 gives floor(3.5) = 3, and 1.0 gives 6.
        int quality = Mathf.FloorToInt(value * 5 + 1);
        label.text = quality.ToString();

        PlayerPrefs.SetInt("Graphics", quality);

        // The level is applied immediately only when testVersion is set; otherwise it is only
        // stored.
        if (VersionManager.testVersion)
            QualitySettings.SetQualityLevel(quality - 1);
    }
}
