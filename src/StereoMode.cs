/*
 * Integer codes for how video frames are laid out, with two helpers that classify a code. The
 * groups are flat 3D side by side or stacked in either order (0–3), panorama 3D (4–7), one-side
 * modes (8–9), 2D, which is also the default (16), and 2D panorama (17).
 */
using UnityEngine;

public class StereoMode {
	// 默认电影模式,播放进度保存，播放方式不保存
	public const int DEFAULT = 16;
	
	public const int SDS3D_ORDER_LEFT_RIGHT = 0;
	public const int SDS3D_ORDER_RIGHT_LEFT = 1;
	public const int SDS3D_ORDER_TOP_BOTTOM = 2;
	public const int SDS3D_ORDER_BOTTOM_TOP = 3;
	public const int SDS2D = 16;

    /** 以下4个用于全景视频 */
	public const int SDS3D_ORDER_PANORAMA_LEFT_RIGHT = 4;
	public const int SDS3D_ORDER_PANORAMA_RIGHT_LEFT = 5;
	public const int SDS3D_ORDER_PANORAMA_TOP_BOTTOM = 6;
	public const int SDS3D_ORDER_PANORAMA_BOTTOM_TOP = 7;

    /** 以下两个既是3d又是全景 */
    public const int SDS3D_ORDER_ONLY_ONESIDE_LR= 8;
    public const int SDS3D_ORDER_ONLY_ONESIDE_TB = 9;

	// this is SDS Player mode, not ffmpeg player.
	public const int PANORAMA_2D = 17;

   /// <summary>
   /// True only for codes 0–3; the panorama 3D codes 4–7 and the one-side codes return false.
   /// </summary>
   public static bool is3DMode(int m){
   		return (m == SDS3D_ORDER_LEFT_RIGHT || m == SDS3D_ORDER_RIGHT_LEFT || m == SDS3D_ORDER_TOP_BOTTOM || m == SDS3D_ORDER_BOTTOM_TOP);
   }
   
   /// <summary>
   /// True for 4–7 and 17; codes 8, 9 and 16 return false.
   /// </summary>
   public static bool isPanorama(int m){
   		return (m == SDS3D_ORDER_PANORAMA_LEFT_RIGHT || 
				m == SDS3D_ORDER_PANORAMA_RIGHT_LEFT || 
				m == SDS3D_ORDER_PANORAMA_TOP_BOTTOM || 
   				m == SDS3D_ORDER_PANORAMA_BOTTOM_TOP ||
   				m == PANORAMA_2D);
   }
}
