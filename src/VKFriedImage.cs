/*
 * Pairs a texture with the long VKUserId it belongs to.
 */
using UnityEngine;

public class VKFriedImage
{
	public VKFriedImage()
	{
	}

	public Texture2D Img;

	public long VKUserId;
}
