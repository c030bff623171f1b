/*
 * Runs an endless tween demo on target: it moves the object, then rotates it and fades it out,
 * then fades it back in, rotates it back and returns it to zero before starting again.
 */
using UnityEngine;
using Holoville.HOTween;

public class nHOTweenExample : MonoBehaviour 
{
	public GameObject target;

	void Start() {OnStartPosition();}
	
	void OnStartPosition() 
	{
		print("Start HOTween Position");

		nHOTween.PositionTween(target, 1, Vector3.one * 50, false, EaseType.EaseInOutElastic, 0, OnFinishedPosition);
	}

	void OnFinishedPosition()
	{
		print("Complete HOTween Position");
		print("Start HOTween Rotation");
		print("Start HOTween Alpha");

		nHOTween.RotationTween(target, 1, Vector3.forward * 180, false, EaseType.EaseInOutQuad, 0, () => { print("Complete HOTween Rotation"); });
		// The fade-out's completion callback, not the rotation's, leads on to the next phase.
		nHOTween.AlphaTween(target, 1, 0, false, EaseType.EaseInOutCubic, 1, () => { print("Complete HOTween Alpha"); OnFinishedAlpha(); });
	}

	void OnFinishedAlpha() 
	{
		print("Complete HOTween Position");
		print("Start HOTween Rotation");
		print("Start HOTween Alpha");

		nHOTween.AlphaTween(target, 1, 1, false, EaseType.EaseInOutCubic, 0, () => { print("Complete HOTween Alpha"); });
		// The final position tween's callback calls OnStartPosition again, so the cycle never
		// stops by itself.
		nHOTween.RotationTween(target, 1, Vector3.zero, false, EaseType.EaseInOutQuad, 1, () => { print("Complete HOTween Rotation");  print("Start HOTween Position"); nHOTween.PositionTween(target, 1, Vector3.zero, false, EaseType.EaseInOutElastic, 0, () => { OnStartPosition(); }); });
	}
}
