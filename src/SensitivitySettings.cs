/*
 * Saves mouse X and Y sensitivity from two sliders. The raw slider value is kept so the slider can
 * be restored, and a derived integer level is stored under "Mouse X" or "Mouse Y". UpdateOptions
 * is then dispatched so listeners reread the settings.
 */
using UnityEngine;

public class SensitivitySettings : MonoBehaviour 
{
    public UILabel labelX;
    public UILabel labelY;

    public UISlider sliderX;
    public UISlider sliderY;

    private void Start()
    {
        sliderX.value = PlayerPrefs.GetFloat("SensitivityXSlider", sliderX.value);
        sliderY.value = PlayerPrefs.GetFloat("SensitivityYSlider", sliderY.value);
    }

    public void X(float x)
    {
        // Each 0.111 of slider travel is one level, so 0–1 maps to 1–10: 0.5 gives floor(5.5) = 5,
        // and 1.0 gives floor(10.009) = 10.
        int sensitivity = Mathf.FloorToInt(x / 0.111f + 1);

        PlayerPrefs.SetFloat("SensitivityXSlider", x);
        PlayerPrefs.SetInt("Mouse X", sensitivity);

        labelX.text = "X: " + sensitivity.ToString();
        DispatcherSystem.Dispatch("UpdateOptions");
    }

    public void Y(float y)
    {
        int sensitivity = Mathf.FloorToInt(y / 0.111f + 1);

        PlayerPrefs.SetFloat("SensitivityYSlider", y);
        PlayerPrefs.SetInt("Mouse Y", sensitivity);

        labelY.text = "Y: " + sensitivity.ToString();
        DispatcherSystem.Dispatch("UpdateOptions");
    }
}
