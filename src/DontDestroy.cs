/*
 * Keeps the object this component sits on alive across scene loads.
 */
using System;
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.transform.gameObject);
	}
}
