using UnityEngine;

public class GraphicsSystem : MonoBehaviour
{
    public UISlider slider;
    public UILabel label;

    private void Start()
    {
        slider.value = (PlayerPrefs.GetInt("Graphics", 6) - 1) * 0.2f;
    }

    public void SaveGraphics(float c)
    {
        int q = Mathf.FloorToInt(c * 5 + 1);
        label.text = q.ToString();

        PlayerPrefs.SetInt("Graphics", q);

        if (VersionManager.testVersion)
            QualitySettings.SetQualityLevel(q - 1);
    }
}
