/*
 * Shows incoming chat lines as NGUI labels stacked under parent, with the newest at the top, and
 * sends the local player's typed text. OnSubmit filters the input through BadWordSystem and hands
 * it to RoundSystem, which broadcasts it. Every line received, the sender's own included, comes
 * back through OnNewLine. Labels are reused from pool and kept in labels in arrival order. Each
 * one fades out and returns to the pool eight seconds after it appears.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatSystem : MonoBehaviour
{
    public GameObject target;
    public Transform parent;
    public List<Transform> labels = new List<Transform>();
    public List<Transform> pool = new List<Transform>();

    public UIInput targetInput;

    public Holoville.HOTween.EaseType posAnimation;

    public static ChatSystem instance;
    private void Start() 
    {
        instance = this;
    }

    private void Update()
    {
        // The chat key focuses the input only when no NGUI input already has focus, so pressing it
        // while typing elsewhere does not move focus.
        if(qInput.GetKeyDown("Chat") && !UICamera.inputHasFocus)
        {
            UICamera.selectedObject = targetInput.gameObject;
        }
    }

    public void OnSubmit()
    {
        string text = targetInput.value;

        text = BadWordSystem.Replace(text);

        // An empty result is not sent, and the field keeps its text.
        if (!string.IsNullOrEmpty(text))
        {
            targetInput.value = string.Empty;
            targetInput.isSelected = false;
            RoundSystem.instance.OnChat(text);
        }
    }

    public void OnNewLine(string text)
    {
        Transform label = null;

        if (pool.Count == 0)
        {
            GameObject g = (GameObject)Instantiate(target, Vector3.zero, Quaternion.identity);
            label = g.transform;
            label.gameObject.SetActive(true);

            label.parent = parent;
            label.localScale = Vector3.one;
            // New and recycled labels both start 300 units left of the parent origin and are then
            // tweened to their slot in the stack.
            label.localPosition = Vector3.left * 300f;
        }
        else
        {
            label = pool[0];
            label.localPosition = Vector3.left * 300f;
            pool.RemoveAt(0);

            // A pooled label was faded to alpha 0 before it was pooled, so it is faded back in
            // here.
            nHOTween.AlphaTween(label.gameObject, 0.1f, 1);
        }

        label.GetComponent<UILabel>().text = text;
        label.name = "Chat_" + Time.time;

        labels.Add(label);

        // heights holds label heights with the newest first, and each label moves down by the
        // summed heights of all labels newer than it. Example: three labels of heights 20, 30 and
        // 40, oldest first, end up at 0 for the newest, -40 for the middle one and -70 for the
        // oldest.
        List<int> heights = new List<int>();
        for (int i = 0; i < labels.Count; i++)
        {
            heights.Add(labels[labels.Count - i - 1].GetComponent<UILabel>().height);
        }

        for (int i = 0; i < labels.Count; i++)
        {
            int size = 0;
            for (int p = 0; p < heights.Count - i - 1; p++)
                size += heights[p];

            Vector3 pos = Vector3.down * size;
            nHOTween.PositionTween(labels[i].gameObject, 0.5f, pos, false, posAnimation);
        }

        // The closure captures this label. After 8 s it fades over 0.2 s and only then leaves
        // labels and joins the pool. The remaining labels are not restacked until the next line
        // arrives.
        vp_Timer.In(8, delegate ()
        {
            nHOTween.AlphaTween(label.gameObject, 0.2f, 0);
            vp_Timer.In(0.2f, delegate ()
            {
                labels.Remove(label);
                pool.Add(label);
            }
        );
        }
    );
    }
}
