/*
 * Shows a floating label for a gem change or a fixed insufficiency message. Each play reactivates
 * the object, resets it to the origin and startColor, slides it 25 units down and fades it toward
 * destColor over 0.2 seconds. It hides the object one second after the slide ends.
 */
using System;
using UnityEngine;

public class GemChangeEffect : MonoBehaviour
{
	public void PlayGemChangeEffect(int amount)
	{
		// Zero counts as a loss: 0 shows "-0", 5 shows "+5", and -3 shows "-3".
		this.gemLabel.text = ((amount <= 0) ? "-" : "+") + Math.Abs(amount);
		this.InternalPlayEffect();
	}

	public void PlayInsufficientGemEffect()
	{
		this.gemLabel.text = STRING_INSUFFICIENT_GEM;
		this.InternalPlayEffect();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void InternalPlayEffect()
	{
		NGUITools.SetActive(base.gameObject, true);
		base.transform.localPosition = Vector3.zero;
		this.gemLabel.color = this.startColor;
		TweenPosition tweenPosition = TweenPosition.Begin(base.gameObject, 0.2f, new Vector3(0f, -25f, 0f));
		tweenPosition.tweenGroup = 1;
		tweenPosition.SetOnFinished(delegate
		{
			base.Invoke("OnEffectFinished", 1f);
		});
		TweenColor tweenColor = TweenColor.Begin(base.gameObject, 0.2f, this.destColor);
		tweenColor.tweenGroup = 2;
	}

	private void OnEffectFinished()
	{
		NGUITools.SetActive(base.gameObject, false);
	}

	private const string STRING_INSUFFICIENT_GEM = "余额不足";

	public UILabel gemLabel;

	public Color startColor;

	public Color destColor;
}
