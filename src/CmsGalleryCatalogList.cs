/*
 * Carries one page of gallery catalog results, paging numbers plus pictures; ToString reports the
 * list size, giving 0 for a null list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmsGalleryCatalogList
{
    public int total;
    public int start;
    public int rows;
    public int length;
    public List<PictureInfo> list;
    public override string ToString()
    {
        return "total " + total + "  start  " + start + "  rows  " + rows +
            "  length  " + length + "  list  " + (list == null ? 0 : list.Count);

    }
}
