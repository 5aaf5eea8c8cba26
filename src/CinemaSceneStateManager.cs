/*
 * Moves a cinema scene between a normal look and a playing look. It tweens the colours of the
 * shared materials on the chair and on two cinema objects, and it turns a light object on or off.
 * Start and OnDestroy both put the normal values back at once, with no animation. Because
 * sharedMaterial is edited, the changes reach every renderer that uses those materials and last
 * beyond this component. For the first cinema object, each transition dims the colour, swaps the
 * texture, then brightens to the target.
 */
using DG.Tweening;
using UnityEngine;

public class CinemaSceneStateManager : MonoBehaviour
{
    private CinemaState state;
    public GameObject chairObj;
    public GameObject cinemaObj1;
    public GameObject cinemaObj2;
    public GameObject lightObj;
    public Texture2D normalCinemaTexture;
    public Texture2D playCinemaTexture;

    /// <summary>
    /// Full transition time in seconds. The first cinema object uses half of it to fade down and
    /// eight tenths of it to fade up, so its change takes 1.25 + 2.0 = 3.25 s.
    /// </summary>
    private float animTime = 2.5f;

    private Color normalChairGray = ColorGray(0.88f);
    private Color playChairGray = ColorGray(0.37f);

    private Color normalCinema1Gray = ColorGray(0.71f);
    private Color playCinema1Gray = ColorGray(0.33f);

    private Color normalCinema2Gray = ColorGray(0.88f);
    private Color playCinema2Gray = ColorGray(0.28f);

    private Color normalLightGray = new Color(0, 0, 0, 0f);
    private Color playLightGray = ColorGray(0.5f);

    private enum CinemaState
    {
        Normal,
        Play
    }

    /// <summary>
    /// Builds an opaque grey with equal red, green and blue; for example, 0.5 gives (0.5, 0.5, 0.5,
    /// 1).
    /// </summary>
    public static Color ColorGray(float gray)
    {
        return new Color(gray, gray, gray, 1.0f);
    }

    void Start()
    {
        resetState();
    }
    void OnDestroy()
    {
        resetState();
    }

    void resetState()
    {
        chairObj.GetComponent<Renderer>().sharedMaterial.color = normalChairGray;
        cinemaObj1.GetComponent<Renderer>().sharedMaterial.color = normalCinema1Gray;
        cinemaObj1.GetComponent<Renderer>().sharedMaterial.mainTexture = normalCinemaTexture;
        cinemaObj2.GetComponent<Renderer>().sharedMaterial.color = normalCinema2Gray;
        lightObj.SetActive(false);
    }

    public void setNormalState()
    {
        state = CinemaState.Normal;
        chairObj.GetComponent<Renderer>().sharedMaterial.DOColor(normalChairGray, animTime);
        // Dividing a Color by 10 also divides alpha, so 0.71 grey fades toward (0.071, 0.071,
        // 0.071, 0.1) before the texture swap.
        cinemaObj1.GetComponent<Renderer>().sharedMaterial.DOColor(normalCinema1Gray / 10, animTime / 2).OnComplete(() =>
        {
            cinemaObj1.GetComponent<Renderer>().sharedMaterial.mainTexture = normalCinemaTexture;
            cinemaObj1.GetComponent<Renderer>().sharedMaterial.DOColor(normalCinema1Gray, animTime / 10 * 8);
        });

        cinemaObj2.GetComponent<Renderer>().sharedMaterial.DOColor(normalCinema2Gray, animTime);

        lightObj.SetActive(false);
    }

    public void setPlayState()
    {
        state = CinemaState.Play;
        chairObj.GetComponent<Renderer>().sharedMaterial.DOColor(playChairGray, animTime);
        cinemaObj1.GetComponent<Renderer>().sharedMaterial.DOColor(playCinema1Gray / 10, animTime / 2).OnComplete(() =>
        {
            cinemaObj1.GetComponent<Renderer>().sharedMaterial.mainTexture = playCinemaTexture;
            cinemaObj1.GetComponent<Renderer>().sharedMaterial.DOColor(playCinema1Gray, animTime / 10 * 8);
        });
        cinemaObj2.GetComponent<Renderer>().sharedMaterial.DOColor(playCinema2Gray, animTime);

        lightObj.SetActive(true);
    }
}
