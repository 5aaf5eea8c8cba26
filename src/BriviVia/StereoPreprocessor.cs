/*
 * Keeps five static registries of meshes, each paired with a UV array that maps the mesh onto one
 * region of a packed frame. Left and right halve the U coordinate, with right shifted by 0.5. Top
 * and bottom halve the V coordinate, with bottom shifted by 0.5. Origin keeps an unchanged copy.
 * Each add method computes the array from the mesh's current UVs at registration time. Each Render
 * method writes the stored arrays back to every mesh in its list, so calling a different Render
 * switches which region those meshes sample. The lists are static and shared by all callers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BriviVia
{
    public class StereoPreprocessor
    {

    /// <summary>
    /// Registration record; UVS is filled in by the add methods, and gameObject is not read in this
    /// class.
    /// </summary>
    public class MeshUVItem
    {
        public GameObject gameObject;
        public Mesh mesh;
        public Vector2[] UVS;
    }


    /**
     * 把UV数据绑定到相应的Mesh上。
     */
    private static List<MeshUVItem> mLeftMeshItemList = new List<MeshUVItem>();
    private static List<MeshUVItem> mRightMeshItemList = new List<MeshUVItem>();
    private static List<MeshUVItem> mTopMeshItemList = new List<MeshUVItem>();
    private static List<MeshUVItem> mBottomMeshItemList = new List<MeshUVItem>();
    private static List<MeshUVItem> mOriginMeshItemList = new List<MeshUVItem>();

    /// <summary>
    /// Applies the precomputed left-half UVs; nothing is computed here, so this can be called
    /// repeatedly to switch back.
    /// </summary>
    public static void RenderLeft()
    {
      foreach (MeshUVItem uvItem in mLeftMeshItemList)
      {
        uvItem.mesh.uv = uvItem.UVS;
      }

    }

    public static void RenderRight()
    {
      foreach (MeshUVItem uvItem in mRightMeshItemList)
      {
        uvItem.mesh.uv = uvItem.UVS;
      }
    }

    public static void RenderTop()
    {
      foreach (MeshUVItem uvItem in mTopMeshItemList)
      {
        uvItem.mesh.uv = uvItem.UVS;
      }
    }

    public static void RenderBottom()
    {
      foreach (MeshUVItem uvItem in mBottomMeshItemList)
      {
        uvItem.mesh.uv = uvItem.UVS;
      }
    }


    public static void RenderOrigin()
    {
      foreach (MeshUVItem uvItem in mOriginMeshItemList)
      {
        uvItem.mesh.uv = uvItem.UVS;
      }
    }

    /// <summary>
    /// Reads the mesh's UVs as they are now, so it must be called while the mesh holds its original
    /// UVs; registering after RenderLeft has run would halve the values again, giving x/4.
    /// </summary>
    public static void addLeftMeshItem(MeshUVItem meshUVItem) {
        int vector2ArraySize = meshUVItem.mesh.uv.Length;
        Vector2[] vector2Array = new Vector2[vector2ArraySize];
        for (int i = 0; i < vector2ArraySize; i++) {
            // Example: u 0.8 becomes 0.4 and v is unchanged, so the mesh samples only the left
            // half.
            vector2Array[i].x = meshUVItem.mesh.uv[i].x / 2;
            vector2Array[i].y = meshUVItem.mesh.uv[i].y;
        }
        meshUVItem.UVS = vector2Array;
        mLeftMeshItemList.Add(meshUVItem);
    }


    public static void addRightMeshItem(MeshUVItem meshUVItem) {
        int vector2ArraySize = meshUVItem.mesh.uv.Length;
        Vector2[] vector2Array = new Vector2[vector2ArraySize];
        for (int i = 0; i < vector2ArraySize; i++) {
            // Example: u 0.8 becomes 0.9, and u 0 becomes 0.5, so the mesh samples only the right
            // half.
            vector2Array[i].x = meshUVItem.mesh.uv[i].x / 2 + 0.5f; /* 点的横坐标 需要偏移 */
            vector2Array[i].y = meshUVItem.mesh.uv[i].y;
        }
        meshUVItem.UVS = vector2Array;
        mRightMeshItemList.Add(meshUVItem);
    }

    public static void addTopMeshItem(MeshUVItem meshUVItem) {
        int vector2ArraySize = meshUVItem.mesh.uv.Length;
        Vector2[] vector2Array = new Vector2[vector2ArraySize];
        for (int i = 0; i < vector2ArraySize; i++) {
            vector2Array[i].x = meshUVItem.mesh.uv[i].x;
            // Example: v 0.6 becomes 0.3, so the mesh samples the lower-V half.
            vector2Array[i].y = meshUVItem.mesh.uv[i].y / 2;
        }
        meshUVItem.UVS = vector2Array;

        mTopMeshItemList.Add(meshUVItem);
    }

    public static void addBottomMeshItem(MeshUVItem meshUVItem) {
        int vector2ArraySize = meshUVItem.mesh.uv.Length;
        Vector2[] vector2Array = new Vector2[vector2ArraySize];
        for (int i = 0; i < vector2ArraySize; i++) {
            /* 点的横坐标不需要偏移 */
            vector2Array[i].x = meshUVItem.mesh.uv[i].x;
            // Example: v 0.6 becomes 0.8, and v 0 becomes 0.5.
            vector2Array[i].y = meshUVItem.mesh.uv[i].y / 2 + 0.5f; /* 点的纵坐标 需要偏移 */
        }
        meshUVItem.UVS = vector2Array;

        mBottomMeshItemList.Add(meshUVItem);
    }


    /// <summary>
    /// The unchanged copy lets RenderOrigin restore the original mapping after another Render call.
    /// </summary>
    public static void addOriginMeshItem(MeshUVItem meshUVItem) {
        int vector2ArraySize = meshUVItem.mesh.uv.Length;
        Vector2[] vector2Array = new Vector2[vector2ArraySize];
        for (int i = 0; i < vector2ArraySize; i++) {
            vector2Array[i].x = meshUVItem.mesh.uv[i].x; /* 点的横坐标不需要偏移 */
            vector2Array[i].y = meshUVItem.mesh.uv[i].y;
        }
        meshUVItem.UVS = vector2Array;
        mOriginMeshItemList.Add(meshUVItem);
    }



    /// <summary>
    /// Removes the first matching entry by reference; removing an item that is absent does nothing,
    /// and an item added twice needs two removes.
    /// </summary>
    public static void removeLeftMeshItem(MeshUVItem meshUVItem) {
        mLeftMeshItemList.Remove(meshUVItem);
    }

    public static void removeRightMeshItem(MeshUVItem meshUVItem) {
        mRightMeshItemList.Remove(meshUVItem);
    }
    public static void removeTopMeshItem(MeshUVItem meshUVItem)
    {
      mTopMeshItemList.Remove(meshUVItem);
    }

    public static void removeBottomMeshItem(MeshUVItem meshUVItem)
    {
      mBottomMeshItemList.Remove(meshUVItem);
    }

    public static void removeOriginMeshItem(MeshUVItem meshUVItem) {
        mOriginMeshItemList.Remove(meshUVItem);
    }
  }
}
