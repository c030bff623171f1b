using UnionAssets.FLE;
using UnityEngine;

/// <summary>
/// Отвечает за установку положения кнопки, так же передает свое состояние в qInput.
/// </summary>
public class qInputButton : MonoBehaviour
{
	/// <summary>
	/// Also used as the prefix of the saved Position and Scale keys.
	/// </summary>
	public string nameButton;//Имя кнопки, которая будет передаватся в qInput.

	public bool isTweenAlpha = true;//Применять ли анимацию прозрачности.
	public float mTweenAlpha = 0.5f;//Положение прозрачности анимации.
	public float mTweenAlphaDuration = 0.1f;//Длительность анимации: 0.1f по умолчанию.
	
	public bool isTweenScale;//Применять ли анимацию размера.
	public Vector3 mTweenScale = Vector3.one * 0.9f;//Положение размера анимации.
	public float mTweenScaleDuration = 0.2f;//Длительность анимации: 0.2f по умолчанию.

	private bool isPressed;//На кнопке ли курсор.
	private bool isShowButton;//Для мобильных кнопок.

	private GameObject mGameObject;//Сылка на текущий объект.

	private void Start()
	{
		mGameObject = gameObject;
		DispatcherSystem.AddEventListener("UpdateOptions",UpdateOptions);
	}

	private void OnEnable()
	{
		UpdateOptions();
	}

	//Обновляет настройки.
	private void UpdateOptions()
	{
		// Current position and scale are the fallback, so with nothing saved the button stays
		// where it is.
		vp_Timer.In(0.1f, () =>
		{
			transform.localPosition = PlayerPrefsPlus.GetVector3(nameButton + "Position", transform.localPosition);
			transform.localScale = PlayerPrefsPlus.GetVector3(nameButton + "Scale", transform.localScale);
		});
	}

	//Функция нажатия на кнопку.
	private void OnPress(bool pressed)
	{
		//Если на нее нажали.
		if(pressed)
		{
			// Held state only. qInput.Update turns it into a one-frame pressDown.
			qInput.SetKey(nameButton);

			//Если кнопка имеет анимацию прозрачности, то задает значение по умолчанию.
			if(isTweenAlpha)
			{
				TweenAlpha.Begin(mGameObject, mTweenAlphaDuration, mTweenAlpha);
			}

			//Если кнопка имеет анимацию размера, то задает значение по умолчанию.
			if(isTweenScale)
			{
				TweenScale.Begin(mGameObject, mTweenScaleDuration, mTweenScale);
			}
		}
		//Если кнопка является отпущенной.
		else
		{
			qInput.SetKeyUp(nameButton);

			//Если кнопка имеет анимацию прозрачности, то задает значение 1.
			if(isTweenAlpha)
			{
				TweenAlpha.Begin(mGameObject, mTweenAlphaDuration, 1f);
			}

			//Если кнопка имеет анимацию размера, то возвращает в стандартное положение значения 1.
			if(isTweenScale)
			{
				TweenScale.Begin(mGameObject, mTweenScaleDuration, Vector3.one);
			}
		}

		isPressed = pressed;
	}

	private void OnDisable()
	{
		//Если мы поднесли кнопку и ушли из объекта то состояние нажатия с кнопки будет отпущенным.
		if(isPressed)
		{
			isPressed = false;
			qInput.SetKeyUp(nameButton);
		}
	}
}
