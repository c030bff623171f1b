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
        float f = x;

        x = x / 0.111f + 1;
        int a = Mathf.FloorToInt(x);

        PlayerPrefs.SetFloat("SensitivityXSlider", f);
        PlayerPrefs.SetInt("Mouse X", a);

        labelX.text = "X: " + a.ToString();
        DispatcherSystem.Dispatch("UpdateOptions");
    }

    public void Y(float y)
    {
        float f = y;

        y = y / 0.111f + 1;
        int a = Mathf.FloorToInt(y);

        PlayerPrefs.SetFloat("SensitivityYSlider", f);
        PlayerPrefs.SetInt("Mouse Y", a);

        labelY.text = "Y: " + a.ToString();
        DispatcherSystem.Dispatch("UpdateOptions");
    }
}
