/*
 * Spins the object about its local up axis at Degree_per_second, independent of frame rate.
 */
using UnityEngine;

public class RotateCube : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		base.transform.Rotate(Vector3.up, this.Degree_per_second * Time.deltaTime);
	}

	public int Degree_per_second;
}
