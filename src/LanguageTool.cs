/*
 * Serves localized strings from a JSON text resource chosen by the device language code. Instance
 * creates the tool on first use, the constructor picks the language, and the first GetValue loads
 * the table that later calls read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class LanguageTool
{
    #region singleton
    private static LanguageTool instance;
    public static LanguageTool Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LanguageTool();
            }
            return instance;
        }
    }

    /// <summary>
    /// zh_tw maps to traditional and zh to simplified Chinese, both read from the Chinese file; any
    /// other code gives English.
    /// </summary>
    public LanguageTool()
    {
        // Each construction replaces the shared instance.
        instance = this;

        string language =  CmsCommonInfoHelper.CurrentLanguageCode();    
        if(language == "zh_tw")
        {
            this.language = Language.ChineseTraditional;
        }
        else if(language == "zh")
        {
            this.language = Language.ChineseSimple;
        }
        else
        {
            this.language = Language.English;
        }
    }




    #endregion

    private static string engPath = "Localization/Language_En";
    private static string chnPath = "Localization/Language_Ch";

    public enum Language { Default, English, ChineseSimple, ChineseTraditional };


    private Dictionary<string, string> languageTable;

    private Language language = Language.ChineseSimple;




    private void LoadText()
    {
        languageTable = new Dictionary<string, string>();
        string fileName = engPath;
        switch (language)
        {
            case Language.Default:
                fileName = engPath;
                break;
            case Language.English:
                fileName = engPath;
                break;
            case Language.ChineseSimple:
                fileName = chnPath;
                break;
            case Language.ChineseTraditional:
                fileName = chnPath;
                break;
            default:
                break;
        }

        TextAsset tx = Resources.Load<TextAsset>(fileName);

        string data = tx.text;
        // Text missing either lan or row is not parsed and leaves the table empty, so every lookup
        // then throws.
        if (data.Contains("lan") && data.Contains("row"))
        {
            JsonData jd = JsonMapper.ToObject(data);
            JsonData rows = jd["row"];

            for (int i = 0; i < rows.Count; i++)
            {
                string idStr = rows[i]["id"].ToString();

                string valueStr = rows[i]["value"].ToString();
                // A repeated id makes Dictionary.Add throw ArgumentException.
                languageTable.Add(idStr, valueStr);
            }
        }
    }

    public Language getCurrentLanguage()
    {
        return language;
    }
    /// <summary>
    /// 根据key值获取语言包中的字符串
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string GetValue(string key)
    {
        // Once the table exists, a missing key throws instead of reloading; the recursive call
        // below runs at most once because LoadText creates the table before reading the resource.
        if (languageTable != null)
        {
            if (languageTable.ContainsKey(key))
            {
                return languageTable[key];
            }
            else
            {
                throw new KeyNotFoundException("key not found :" + key);
            }
        }
        LoadText();
        return GetValue(key);
    }


}
