/*
 * Shows a video texture on this object's mesh and, just before each Google VR eye renders, calls a
 * StereoPreprocessor render method chosen by the texture mode for that eye. Start subscribes to
 * every eye's pre-render event and registers this mesh in five StereoPreprocessor lists: left,
 * right, top, bottom and origin. OnDestroy undoes both. setCurrentTexture swaps in a video
 * material, and setTextureMode picks the layout that is read on the next eye render.
 */
using UnityEngine;

namespace BriviVia {
    public class MediaPlayerSurface : MonoBehaviour {

        /// <summary>
        /// Source frame layout: the first half named goes to the left eye and the second to the
        /// right; TextureModeOrigin makes the same RenderOrigin call for both eyes.
        /// </summary>
        public enum TextureMode
        {
            TextureModeLeftRight,
            TextureModeRightLeft,
            TextureModeTopBottom,
            TextureModeBottomTop,
            TextureModeOrigin,

        }
        /// <summary>
        /// Never initialized, so it is TextureModeLeftRight, the enum's first value, until
        /// setTextureMode is called.
        /// </summary>
        TextureMode mTextureMode;
        Texture mDefaultTexture;
        Material mVideoMaterial;

        /// <summary>
        /// Static, so shared by every MediaPlayerSurface; each Start points them at its own object
        /// and mesh.
        /// </summary>
        static StereoPreprocessor.MeshUVItem mLeftMeshUIItem = new StereoPreprocessor.MeshUVItem();

        static StereoPreprocessor.MeshUVItem mRightMeshUIItem = new StereoPreprocessor.MeshUVItem();

        static StereoPreprocessor.MeshUVItem mTopMeshUIItem = new StereoPreprocessor.MeshUVItem();

        static StereoPreprocessor.MeshUVItem mBottomUIItem = new StereoPreprocessor.MeshUVItem();

        static StereoPreprocessor.MeshUVItem mOriginUIItem = new StereoPreprocessor.MeshUVItem();

        /// <summary>
        /// Runs for each eye on every frame and reads the mode each time. Only TextureModeBottomTop
        /// reaches the last else, which gives the left eye the bottom half and the right eye the
        /// top.
        /// </summary>
        void OnGvrViewerEyePreRender(GvrViewer.Eye eye)
        {
            if (mTextureMode == TextureMode.TextureModeOrigin)
            {
                if (eye == GvrViewer.Eye.Left)
                {
                    StereoPreprocessor.RenderOrigin();
                }
                else
                {
                    StereoPreprocessor.RenderOrigin();
                }
            }
            else

            if (mTextureMode == TextureMode.TextureModeLeftRight)
            {
                if (eye == GvrViewer.Eye.Left)
                {
                    StereoPreprocessor.RenderLeft();
                }
                else
                {
                    StereoPreprocessor.RenderRight();
                }
            }
            else if (mTextureMode == TextureMode.TextureModeRightLeft)
            {
                if (eye == GvrViewer.Eye.Left)
                {
                    StereoPreprocessor.RenderRight();
                }
                else
                {
                    StereoPreprocessor.RenderLeft();
                }
            }
            else if (mTextureMode == TextureMode.TextureModeTopBottom)
            {
                if (eye == GvrViewer.Eye.Left)
                {
                    StereoPreprocessor.RenderTop();
                }
                else
                {
                    StereoPreprocessor.RenderBottom();
                }
            }
            else
            {
                if (eye == GvrViewer.Eye.Left)
                {
                    StereoPreprocessor.RenderBottom();
                }
                else
                {
                    StereoPreprocessor.RenderTop();
                }
            }
        }
        /// <summary>
        /// Needs GvrViewer.Controller, and a MeshFilter and Renderer on this object. All five
        /// MeshUVItems get the same mesh, and the Render call chosen per eye decides which list
        /// applies.
        /// </summary>
        void Start()
        {
			StereoController stereoController = GvrViewer.Controller;

            BoxLog.debug("The stereoController = " + stereoController);

            GvrEye[] gvrEyeArray =  stereoController.Eyes;

            foreach (GvrEye gvrEye in gvrEyeArray)
            { 
                gvrEye.onGvrEyePreRender += OnGvrViewerEyePreRender;

            }

            mLeftMeshUIItem.gameObject = this.gameObject;
            mLeftMeshUIItem.mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
            StereoPreprocessor.addLeftMeshItem(mLeftMeshUIItem);

            mRightMeshUIItem.gameObject = this.gameObject;
            mRightMeshUIItem.mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
            StereoPreprocessor.addRightMeshItem(mRightMeshUIItem);

            mTopMeshUIItem.gameObject = this.gameObject;
            mTopMeshUIItem.mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
            StereoPreprocessor.addTopMeshItem(mTopMeshUIItem);


            mBottomUIItem.gameObject = this.gameObject;
            mBottomUIItem.mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
            StereoPreprocessor.addBottomMeshItem(mBottomUIItem);

            mOriginUIItem.gameObject = this.gameObject;
            mOriginUIItem.mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
            StereoPreprocessor.addOriginMeshItem(mOriginUIItem);


            // The surface stays black until setCurrentTexture replaces the material.
            mDefaultTexture = this.GetComponent<Renderer>().material.mainTexture;
            this.GetComponent<Renderer>().material.color = Color.black;

        }
        

        // Update is called once per frame
        void Update()
        {
            
        }

        /// <summary>
        /// Mirrors Start, so every handler and mesh item that Start added is removed.
        /// </summary>
        void OnDestroy()
        {
           
            StereoController stereoController = GvrViewer.Controller;

            BoxLog.debug("The stereoController = " + stereoController);

            GvrEye[] gvrEyeArray = stereoController.Eyes;
             
            foreach (GvrEye gvrEye in gvrEyeArray)
            { 
                gvrEye.onGvrEyePreRender -= OnGvrViewerEyePreRender;
            }

            StereoPreprocessor.removeLeftMeshItem(mLeftMeshUIItem);

            StereoPreprocessor.removeRightMeshItem(mRightMeshUIItem);

            StereoPreprocessor.removeTopMeshItem(mTopMeshUIItem);

            StereoPreprocessor.removeBottomMeshItem(mBottomUIItem);

            StereoPreprocessor.removeOriginMeshItem(mOriginUIItem);

        }

        /// <summary>
        /// Builds a new Unlit/VideoRender material on every call and assigns it, replacing Start's
        /// black material; the texture passed is typically MediaPlayer.getVideoTexture after the
        /// size event.
        /// </summary>
        public void setCurrentTexture(Texture2D texture2D)
        {

            mVideoMaterial = new Material(Shader.Find("Unlit/VideoRender"));
            mVideoMaterial.mainTexture = texture2D;
            this.GetComponent<Renderer>().material = mVideoMaterial;
            
                     
        }


        public void setTextureMode(TextureMode textureMode)
        {
            mTextureMode = textureMode;

        }

    }
}
