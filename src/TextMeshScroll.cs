/*
 * Scrolls text through a TextMesh as a window of length characters that moves one character per
 * step and wraps to the start. Text of length characters or fewer never starts the scroll.
 */
using UnityEngine;

public class TextMeshScroll : MonoBehaviour
{
    public string text = string.Empty;
    public float speed = 30.0f;
    public int length = 6;
    public void SetText(string _txt)
    {
        text = _txt;
        CancelInvoke("RollText");
        current = 0;
        OnEnable();
    }
    private int current;
    void OnEnable()
    {
        if (text.Length > length)
        {
            RollText();
        }
    }

    void OnDisable()
    {
        if (IsInvoking("RollText"))
        {
            CancelInvoke("RollText");
        }
    }

    void RollText()
    {
        string showText;
        // Past the end, the window reads from the text doubled: "ABCDEFGH" with length 6 at
        // current 4 shows "EFGHAB".
        if (current + length > text.Length)
        {
            string doubledText = text + text;
            showText = doubledText.Substring(current, length);
        }
        else
        {
            showText = text.Substring(current, length);
        }
        GetComponent<TextMesh>().text = showText;
        current++;
        current %= text.Length;
        // At speed 30, each step waits 0.5 seconds.
        Invoke("RollText", speed / 60.0f);
    }
}
