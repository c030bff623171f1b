/*
 * Shows an averaged frame rate in a label, refreshed every updateInterval seconds. It turns itself
 * and the label on or off from the "FPS Meter" PlayerPrefs entry, which defaults to on. That entry
 * is read at Start and again whenever an UpdateOptions event is dispatched.
 */
using UnityEngine;
using UnionAssets.FLE;

public class FPSMeter : MonoBehaviour
{
    public static FPSMeter instance;

    public float updateInterval = 0.5f;

    public UILabel label;

    private float accum = 0;
    private int frames = 0;
    private float timeleft;

    private void Start()
    {
        instance = this;

        timeleft = updateInterval;
        SetActive(PlayerPrefs.GetInt("FPS Meter", 1) == 1);

        DispatcherSystem.AddEventListener("UpdateOptions", OnUpdateOptions);
    }

    private bool enable = true;
    private void Update()
    {
        if (enable)
        {
            timeleft -= Time.deltaTime;
            // accum sums per-frame rates scaled by timeScale, and the shown value is their mean
            // over the interval. Example: frames of 0.02 s and 0.03 s add 50 and 33.3, giving
            // 41.67 FPS.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;

            if (timeleft <= 0)
            {
                float fps = accum / frames;
                label.text = string.Format("{0:F2} FPS", fps);

                timeleft = updateInterval;
                accum = 0;
                frames = 0;
            }
        }
    }

    public void SetActive(bool active)
    {
        // While disabled, the accumulators keep their values and resume from them when re-enabled.
        enable = active;
        label.gameObject.SetActive(active);
    }

    private void OnUpdateOptions(CEvent c)
    {
        SetActive(PlayerPrefs.GetInt("FPS Meter", 1) == 1);
    }
}
