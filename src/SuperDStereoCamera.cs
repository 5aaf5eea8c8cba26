/*
 * Holds the camera that world-space canvases render with (SearchContentManager gives it to its
 * canvas as worldCamera).
 */
using UnityEngine;

namespace Box.Core.Utils
{
	public class SuperDStereoCamera
	{
		public static Camera mainCamera;
	}
}
