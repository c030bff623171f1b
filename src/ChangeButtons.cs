/*
 * Lets the player drag a UI button to a new spot and double-click to change its size, and saves
 * both in PlayerPrefsPlus under keys prefixed by nameButton. Start waits 0.1 s and then records
 * the current position as the default. It then restores any saved position and scale and
 * subscribes to a reset broadcast. Each instance answers that broadcast by returning to its own
 * default.
 */
using UnityEngine;
using UnionAssets.FLE;

public class ChangeButtons : UIDragDropItem 
{
    public string nameButton;

    protected override void Start()
    {
        base.Start();

        // Because of the 0.1 s delay, the default recorded is wherever the button sits at that
        // moment. The reset listener is registered only after the delay, so a reset sent before
        // then does not reach this button.
        vp_Timer.In(0.1f, delegate ()
        {
            //Set default position
            PlayerPrefsPlus.SetVector3(nameButton + "DefaultPosition", mTrans.localPosition);

            //Load position
            mTrans.localPosition = PlayerPrefsPlus.GetVector3(nameButton + "Position", mTrans.localPosition);
            mTrans.localScale = PlayerPrefsPlus.GetVector3(nameButton + "Scale", mTrans.localScale);

            DispatcherSystem.AddEventListener("ChangeButtonDefault", OnDefaultPosition);
        }
    );
    }

    public void OnResetButtons()
    {
        // Every ChangeButtons instance whose Start delay has passed receives this event, so one
        // call resets all buttons.
        DispatcherSystem.Dispatch("ChangeButtonDefault");
    }

    private void OnDefaultPosition()
    {
        mTrans.localPosition = PlayerPrefsPlus.GetVector3(nameButton + "DefaultPosition");
        mTrans.localScale = Vector3.one;

        PlayerPrefsPlus.SetVector3(nameButton + "Position", mTrans.localPosition);
        PlayerPrefsPlus.SetVector3(nameButton + "Scale", mTrans.localScale);
    }

    protected override void OnDragDropEnd()
    {
        base.OnDragDropEnd();

        PlayerPrefsPlus.SetVector3(nameButton + "Position", mTrans.localPosition);
    }

    private void OnDoubleClick()
    {
        // Each double click grows the scale by 0.1, and once x passes 1.7 it wraps to 0.8, so the
        // size cycles between about 0.8 and 1.7.
        mTrans.localScale += Vector3.one * 0.1f;

        if(mTrans.localScale.x > 1.7f)
            mTrans.localScale = Vector3.one * 0.8f;

        PlayerPrefsPlus.SetVector3(nameButton + "Scale", mTrans.localScale);
    }
}
