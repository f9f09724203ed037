/*
 * Shows a random sprite from the sprites array on the sibling Image when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TestSprite : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnClick()
	{
		// The upper bound of Range is exclusive, so num stays a valid index.
		int num = UnityEngine.Random.Range(0, this.sprites.Length);
		base.GetComponent<Image>().sprite = this.sprites[num];
	}

	public Sprite[] sprites;
}
