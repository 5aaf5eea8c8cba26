/*
 * Drives a gaze-operated action bar on a Canvas. Hovering a key tells GazeInputModule the bar is
 * being gazed at, and clicking a key is turned into a simulated key-up on FocusManager or a view
 * recenter. Every frame the canvas is shown only while GvrViewer reports gaze input enabled. The
 * instance created most recently is reachable statically through GetInstance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionBarDispatcher : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened bar wins; it stays null until an Awake runs and
    /// is not cleared on destroy.
    /// </summary>
    private static ActionBarDispatcher instance;

    public Image BackKey;
    public Image LeftKey;
    public Image RightKey;
    public Image RecenterKey;
    public Image bgImage;
    private bool isDestroy = false;

    public static ActionBarDispatcher GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public void OnKeyEnter(Image whitchOne)
    {
        GazeInputModule.setGazeActionBar(true);
    }

    public void OnKeyExit(Image whitchOne)
    {
        GazeInputModule.setGazeActionBar(false);
    }

    /// <summary>
    /// Compares the passed image by reference with the assigned key images; an image matching none
    /// of them does nothing.
    /// </summary>
    public void OnKeyClick(Image whitchOne)
    {
        if (whitchOne == BackKey)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.Escape);//模拟物理返回功能
        }
        else if (whitchOne == LeftKey)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.LeftArrow);
        }
        else if (whitchOne == RightKey)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.RightArrow);
        }
        else if (whitchOne == RecenterKey)
        {
            GvrViewer.Instance.Recenter();
        }
    }

    public void OnRencterEnter()
    {
        GazeInputModule.setGazeActionBar(true);
    }

    public void OnRencterExit()
    {
        GazeInputModule.setGazeActionBar(false);
    }

    void Update()
    {
        gameObject.GetComponent<Canvas>().enabled = GvrViewer.Instance.GazeInputEnabled;
    }

    private void OnDestroy()
    {
        isDestroy = true;
    }

    public void DisableDirection(bool disable)
    {
        // The static instance can still point here after destruction, so calls made after
        // OnDestroy return before touching the key objects.
        if (isDestroy)
        {
            return;
        }

        LeftKey.gameObject.SetActive(!disable);
        RightKey.gameObject.SetActive(!disable);

        // With disable true, Back is centred at x 0 and the background is 600 wide; with false,
        // Back sits at x -333 beside the arrows and the background is 1080 wide.
        BackKey.rectTransform.transform.localPosition = new Vector3(disable ? 0f : -333f, 52f, 0f);
        bgImage.rectTransform.sizeDelta = new Vector2(disable ? 600 : 1080, 280);
    }
}
