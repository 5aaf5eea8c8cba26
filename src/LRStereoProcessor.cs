using System.Collections.Generic;
using UnityEngine;

namespace Debugger
{
    /**
     * The image-side twin of BriviVia.StereoPreprocessor. Each registered MeshUVItem carries the
     * UVs of both eyes; just before a Google VR eye renders, that eye's UVs are written into every
     * item's mesh, so a side-by-side picture shows its left half to the left eye and its right
     * half to the right eye. The processor hooks the eyes' pre-render events itself when an item
     * is added.
     */
    public class LRStereoProcessor
    {
        public class MeshUVItem
        {
            public GameObject gameObject;
            public Mesh mesh;
            public Vector2[] LUVS;
            public Vector2[] RUVS;
            /// <summary>
            /// Horizontal UV shift: the left eye's UVs move by +textureOffset and the right
            /// eye's by -textureOffset, which moves the picture's depth; 0 leaves them as given.
            /// </summary>
            public float textureOffset;
            public int mode;
        }

        /// <summary>
        /// The left and the right half of a side-by-side image on a Unity quad, in the quad's
        /// vertex order (lower left, upper right, lower right, upper left).
        /// </summary>
        public static Vector2[] LUVS = new Vector2[] {
            new Vector2 (0, 0),
            new Vector2 (0.5f, 1),
            new Vector2 (0.5f, 0),
            new Vector2 (0, 1)
        };

        public static Vector2[] RUVS = new Vector2[] {
            new Vector2 (0.5f, 0),
            new Vector2 (1, 1),
            new Vector2 (1, 0),
            new Vector2 (0.5f, 1)
        };

        private static List<MeshUVItem> mMeshItemList = new List<MeshUVItem>();

        public static void addMeshItem(MeshUVItem meshUVItem)
        {
            mMeshItemList.Add(meshUVItem);
            hookEyes();
        }

        public static void removeMesh(MeshUVItem meshUVItem)
        {
            mMeshItemList.Remove(meshUVItem);
        }

        public static MeshUVItem getMeshUVItem(GameObject gameObject)
        {
            foreach (MeshUVItem uvItem in mMeshItemList)
            {
                if (uvItem.gameObject == gameObject)
                {
                    return uvItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Subscribes to every eye of the current viewer, as MediaPlayerSurface does. Removing
        /// first keeps one subscription per eye however often items are added; without a viewer
        /// the next add tries again.
        /// </summary>
        private static void hookEyes()
        {
            StereoController stereoController = GvrViewer.Controller;
            if (stereoController == null || stereoController.Eyes == null)
            {
                BoxLog.debug("LRStereoProcessor no stereo controller yet");
                return;
            }
            foreach (GvrEye gvrEye in stereoController.Eyes)
            {
                gvrEye.onGvrEyePreRender -= OnGvrViewerEyePreRender;
                gvrEye.onGvrEyePreRender += OnGvrViewerEyePreRender;
            }
        }

        private static void OnGvrViewerEyePreRender(GvrViewer.Eye eye)
        {
            bool isLeft = eye == GvrViewer.Eye.Left;
            foreach (MeshUVItem uvItem in mMeshItemList)
            {
                Vector2[] uvs = isLeft ? uvItem.LUVS : uvItem.RUVS;
                if (uvItem.mesh == null || uvs == null)
                {
                    continue;
                }
                if (uvItem.textureOffset != 0)
                {
                    float offset = isLeft ? uvItem.textureOffset : -uvItem.textureOffset;
                    Vector2[] shifted = new Vector2[uvs.Length];
                    for (int i = 0; i < uvs.Length; i++)
                    {
                        shifted[i] = new Vector2(uvs[i].x + offset, uvs[i].y);
                    }
                    uvs = shifted;
                }
                uvItem.mesh.uv = uvs;
            }
        }
    }
}
