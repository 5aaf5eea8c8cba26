/*
 * A shared palette of fixed colours built from channel values of 0 to 255.
 */
using UnityEngine;

public class UIColor
{
	public static Color Blue_1 = GernalColor(192, 242, 255);
	public static Color Blue_2 = GernalColor(89, 139, 189);
	public static Color Blue_3 = GernalColor(147, 225, 253);
	public static Color Blue_4 = GernalColor(49, 163, 254);
	public static Color Red = GernalColor(232, 76, 76);
	public static Color Yellow = GernalColor (255, 221, 84);
	public static Color Cyan = GernalColor (32, 242, 247);
	public static Color Gray = GernalColor (180, 180, 180);
	public static Color Gray_2 = GernalColor (170, 170, 170);
	public static Color Gray_3 = GernalColor (120, 120, 120);

	/// <summary>
	/// Divides each channel by 255 into Unity's 0 to 1 range, with alpha defaulting to opaque: 255
	/// gives 1 and 89 gives about 0.349.
	/// </summary>
	public static Color GernalColor(float r,float g,float b,float a =1)
	{
		return new Color ((r/255), (g/255), (b/255), a);
	}
}
