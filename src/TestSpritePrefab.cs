/*
 * Spawns a copy of the prefab under the main canvas and has its TestSprite pick a random sprite at
 * once.
 */
using System;
using UnityEngine;

public class TestSpritePrefab : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void Inst()
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.prefab);
		// Passing false keeps the prefab's local layout instead of its world position.
		gameObject.transform.SetParent(this.mainCanvas.transform, false);
		gameObject.GetComponent<TestSprite>().OnClick();
	}

	public GameObject prefab;

	public Canvas mainCanvas;
}
