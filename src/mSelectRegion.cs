/*
 * Records the chosen Photon region as an index and slides a highlight to the pressed button.
 * mPhotonSettings uses the index into its regions array as 0 Europe, 1 USA, 2 Asia and 3 Japan, so
 * that array's order must match.
 */
using UnityEngine;
using Holoville.HOTween;

public class mSelectRegion : MonoBehaviour
{
	public int selectRegion;
	public Transform selectRegionBackground;

	public static mSelectRegion instance;

	void Start()
	{
		instance = this;
	}
	
	/// <summary>
	/// Each handler sets its index and tweens the highlight's local position to pos over 0.2
	/// seconds.
	/// </summary>
	public void OnEuropeSelectRegion(Vector3 pos)
	{
		selectRegion = 0;
		HOTween.To(selectRegionBackground, 0.2f, new TweenParms().Prop("localPosition", pos));
	}

	public void OnUSASelectRegion(Vector3 pos)
	{
		selectRegion = 1;
		HOTween.To(selectRegionBackground, 0.2f, new TweenParms().Prop("localPosition", pos));
	}

	public void OnAsiaSelectRegion(Vector3 pos)
	{
		selectRegion = 2;
		HOTween.To(selectRegionBackground, 0.2f, new TweenParms().Prop("localPosition", pos));
	}

	public void OnJapanSelectRegion(Vector3 pos)
	{
		selectRegion = 3;
		HOTween.To(selectRegionBackground, 0.2f, new TweenParms().Prop("localPosition", pos));
	}
}
