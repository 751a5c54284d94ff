/*
 * Holds an RGBA colour as floats from 0 to 1 and converts it to an Android colour.
 */
using System;

using Android.Graphics;

namespace Ixtelio
{
	public class Color
	{
		public Color(float r, float g, float b, float a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}
		public float R { get; set; }
		public float G { get; set; }
		public float B { get; set; }
		public float A { get; set; }

		/// <summary>
		/// Each channel is scaled by 255 and truncated, so 0.5 becomes 127.
		/// </summary>
		public Android.Graphics.Color ToColor()
		{
            return new Android.Graphics.Color(
				(byte)(R * Byte.MaxValue),
				(byte)(G * Byte.MaxValue),
				(byte)(B * Byte.MaxValue),
				(byte)(A * Byte.MaxValue));
		}
	}
}
