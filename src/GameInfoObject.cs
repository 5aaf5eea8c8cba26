/*
 * Holds one game entry: a numeric id, a string game id, name, icon, a float progress and a fail
 * flag, each read and written through a plain property with no checks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime;

public class GameInfoObject
{
    private int id;
    private string gameID;
    /// <summary>
    /// Name and icon start as empty strings, but gameID starts null until it is set.
    /// </summary>
    private string gameName = string.Empty;
    private string gameIcon = string.Empty;
    /// <summary>
    /// No range is enforced, so any float the caller stores is returned unchanged.
    /// </summary>
    private float progress;
    private bool fail;

    public GameInfoObject()
    {

    }

    public int ID
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    public string GameID
    {
        get
        {
            return this.gameID;
        }
        set
        {
            this.gameID = value;
        }
    }

    public string GameName
    {
        get
        {
            return this.gameName;
        }
        set
        {
            this.gameName = value;
        }
    }

    public string GameIcon
    {
        get
        {
            return this.gameIcon;
        }
        set
        {
            this.gameIcon = value;
        }
    }

    public float Progress
    {
        get
        {
            return this.progress;
        }
        set
        {
            this.progress = value;
        }
    }

    public bool Fail
    {
        get
        {
            return this.fail;
        }
        set
        {
            this.fail = value;
        }
    }
}
