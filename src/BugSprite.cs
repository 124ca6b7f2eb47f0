/*
 * Swaps the sprite between "bug0" and "bug1" once every ten Update calls, so its speed follows the
 * frame rate.
 */
using UnityEngine;

public class BugSprite : MonoBehaviour
{
	public UISprite sprite;

	private float frameCount;

	private int number;

	private void Start()
	{
	}

	private void Update()
	{
		this.frameCount += 1f;
		if (this.frameCount >= 10f)
		{
			this.sprite.spriteName = "bug" + this.number;
			this.number = 1 - this.number;
			this.frameCount = 0f;
		}
	}
}
