/*
 * Puts each status text in its own copy of the template label under one parent. The copies are
 * stacked 25 units apart, with the newest at the top. Each copy removes itself after showTime
 * seconds, and the remaining lines close up.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's status feed: each line is shown for a few seconds, the newest at the top.
/// </summary>
public class StatusGUISystem : MonoBehaviour
{
    public GameObject target;
    public Transform parent;
    public float showTime = 5f;
    public List<GameObject> labels = new List<GameObject>();

    public static StatusGUISystem instance;

    private void Awake()
    {
        instance = this;
    }

    public void OnNewLine(string text)
    {
        GameObject label = (GameObject)Instantiate(target, Vector3.zero, Quaternion.identity);
        label.transform.parent = parent;
        label.transform.localScale = Vector3.one;
        label.GetComponent<UILabel>().text = text;
        label.SetActive(true);
        labels.Add(label);
        UpdatePositions();

        // The closure holds its own label, so each timer removes only the line it created,
        // whatever has been added since.
        vp_Timer.In(showTime, delegate ()
        {
            labels.Remove(label);
            Destroy(label);
            UpdatePositions();
        });
    }

    private void UpdatePositions()
    {
        // Example with three labels: the oldest (i 0) goes to y -50, the next to -25, and the
        // newest to 0.
        for (int i = 0; i < labels.Count; i++)
            labels[i].transform.localPosition = Vector3.down * 25 * (labels.Count - 1 - i);
    }
}
