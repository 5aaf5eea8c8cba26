/*
 * Defines the contract a list view uses to drive item prefabs: subclasses must supply the item
 * count, a prefab per position and the item data. Selection, removal, detail-poster and texture
 * hooks default to doing nothing or returning null. A static helper shortens display text to a
 * width budget.
 */
using System;
using UnityEngine;

public abstract class BaseAdapter {

    public abstract int getCount();

    public abstract UnityEngine.Object getTypeView(int position);

    public abstract object getItemData(int position);

    public virtual void removeAt(int position)
    {
    }

    public virtual void setAsDetailPoster(GameObject mCurrentItem, bool isToDetail)
    {
    }

    public virtual void fillData(Transform convertTransform, int position, bool isCurrent)
    {
    }

    public virtual void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool hasParentFocus)
    {
    }

    public virtual Texture getCurrentTexture(GameObject mCurrentItem) {
        return null;
    }

    /// <summary>
    /// 长度为一个汉字占两个长度  
    /// </summary>
    public static string ellipsize(string text, int maxLength, string endStr)
    {
        // Keeps at most maxLength+1 characters, so an over-long text always pushes the count past
        // maxLength. Encoding.ASCII turns each non-ASCII character into byte 63 ('?'), which the
        // loop counts as two.
        string str = text.Substring(0, text.Length < (maxLength + 1) ?text.Length : (maxLength + 1));
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(str);
        string resultstr = string.Empty;
        int charLength = 0;
        for (int i = 0; i < str.Length; i++)
        {
            if (bytes[i] == 63)
            {
                charLength += 2;
            }
            else
            {
                charLength += 1;
            }
            // Characters are kept only while room for endStr remains. For example, "abcdef" with
            // maxLength 4 and endStr ".." keeps "ab", reaches 5 at 'e', and returns "ab..". For
            // "abc", the count of 3 fits, so the text is returned whole with no suffix.
            if (charLength <= maxLength - endStr.Length)
            {
                resultstr = resultstr + str.Substring(i, 1);
            }
            else if (charLength > maxLength)
            {
                break;
            }
        }
        if (charLength <= maxLength)
        {
            resultstr = str;
            endStr = string.Empty;
        }
        resultstr += endStr;
        return resultstr;
    }
}
