/*
 * Supplies colors from two inspector-set arrays. Tile colors are drawn at random on each read.
 * Platform colors step through a ten-read gradient between palette entries, so consecutive
 * platforms shift color gradually.
 */
using System;
using UnityEngine;

public class Colors : MonoBehaviour
{
	public static Colors Instance;
	public static float parseCount = 10f;
	
	public Color[] tileColors;
	public Color[] platformColors;

	int randomColor1;
	int currentIndex;
	int currentPalleteIndex;
	int currentPalleteIndex2;
	void Awake()
	{
		Instance = this;
	}
	public Color tileColor
	{
		get {
			randomColor1 = UnityEngine.Random.Range(0, tileColors.Length);
			
			return tileColors[randomColor1];
		}
	}
	
	public Color platformColor
	{
		get {
			// Every tenth read picks a new pair. The start is the previous target, so gradients
			// chain, unless both indices match (as on the first read, both zero), when a random
			// start is drawn.
			if(currentIndex == 0)
			{
				if(currentPalleteIndex == currentPalleteIndex2)
					currentPalleteIndex = UnityEngine.Random.Range(0, platformColors.Length);
				else
					currentPalleteIndex = currentPalleteIndex2;

				currentPalleteIndex2 = UnityEngine.Random.Range(0, platformColors.Length);	
			}
			
			
			Color color1 = platformColors[currentPalleteIndex];
			Color color2 = platformColors[currentPalleteIndex2];

			// t runs 0.0 to 0.9 and never reaches 1, so the target color appears as t = 0 of the
			// next block.
			float i = currentIndex / 10f;

			currentIndex ++;
			if(currentIndex >= 10) currentIndex = 0;

			return Color.Lerp(color1, color2, i);
		}
	}

private Color InvertColor(Color32 color) {
	// Red is packed into the top byte and alpha into the lowest. XOR with 0xffffff00 flips red,
	// green and blue but keeps alpha, so red 255 becomes 0.
	uint hexColor = ((uint)color.a << 0) | ((uint)color.r << 24) | ((uint)color.g << 16) | ((uint)color.b << 8);
	uint invertedColor = 0xffffff00 ^ hexColor;

	byte r = (byte)(invertedColor >> 24);
	byte g = (byte)(invertedColor >> 16);
	byte b = (byte)(invertedColor >> 8);
	byte a = (byte)((invertedColor & 0xff) << 0);

	return new Color32(r, g, b, a);
}
}
