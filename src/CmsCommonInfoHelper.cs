/*
 * Supplies the shared query suffix, fixed device and app values, timestamps, language codes and
 * hex digests used around CMS request URLs. On Android the suffix and the language come from Java
 * through Unity's AndroidJavaClass bridge. Elsewhere they come from a fixed string and from
 * Unity's SystemLanguage. The suffix is stored in a public static field each time it is fetched,
 * and callers append it after their own "?" or "&".
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security.Policy;
using UnityEngine;

public class CmsCommonInfoHelper
{
    /// <summary>
    /// Holds the last suffix returned by getCMSUrlParameterString. It is null until the first call
    /// and is overwritten by every call.
    /// </summary>
    public static string androidClientUidTokenInfo = null;

    /// <summary>
    /// Returns a query string with no leading "?" or "&amp;". On Android the flag is passed
    /// straight to the activity's onUnityGetUrlSuffix method; on other platforms the flag is
    /// ignored and the same fixed string is returned.
    /// </summary>
    public static string getCMSUrlParameterString(bool isUserIdNeeded)
    {
        // get the clientUidTokenInfo
        if (Application.platform == RuntimePlatform.Android)
        {
            // get the clientUidTokenInfo from the native java module of android
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // currentActivity is the Unity player activity, which must expose a string-returning
            // onUnityGetUrlSuffix method that takes this boolean.
            AndroidJavaObject playerActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            androidClientUidTokenInfo = playerActivity.Call<string>("onUnityGetUrlSuffix", isUserIdNeeded);
            return androidClientUidTokenInfo;
        }
        else
        {
            // This fixed suffix carries a gt parameter followed by ts, so CacheKeyFilter cuts both
            // off when this string ends a URL.
            androidClientUidTokenInfo = "lg=zh&superProjectId=31&pm=SM-N9008&di=DEVICE_ID_PLACEHOLDER&sv=5.0&an=Android_BoxLauncherUnity&ci=31&av=1.0.0.1&gt=TOKEN_PLACEHOLDER&ts=1458021521221";
            return androidClientUidTokenInfo;
        }
    }

    /// <summary>
    /// Returns a fixed value on every platform; nothing here queries the device.
    /// </summary>
    public static string SystemVersion()
    {
        return "9.1";
    }

    /// <summary>
    /// Returns an empty string on every platform, as Devicehwid does.
    /// </summary>
    public static string DeviceModel()
    {
        return string.Empty;
    }

    public static string Devicehwid()
    {
        return string.Empty;
    }

    //the name of the application project
    public static string AppName()
    {
        return "3DBoxController";
    }

    //the version of the application
    public static string AppVersion()
    {
        return "1.8.19";
    }

    //the projectID of the project
    public static string SuperProjectId()
    {
        return "5";
    }

    public static string ClientId()
    {
        return "6";
    }

    public static string CurrentSalt()
    {
        return "SALT_PLACEHOLDER";
    }

    /// <summary>
    /// Returns milliseconds since the Unix epoch as a whole number held in a double.
    /// </summary>
    public static double CurrentTimestamps() 
    {
        // The epoch is shifted into local time to match DateTime.Now, so the zone offset cancels
        // in the subtraction instead of skewing the result.
        System.DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));

        DateTime now = DateTime.Now;
        
        // TotalMilliseconds has a fraction; rounding away from zero turns 1234.5 into 1235, where
        // banker's rounding would give 1234.
        double timeStamp = Math.Round((now - epoch).TotalMilliseconds, MidpointRounding.AwayFromZero);

        return timeStamp;
    }

    /// <summary>
    /// Returns a two-letter language code, or "zh_tw" for Chinese in Taiwan on Android, or "en"
    /// when Unity reports Unknown.
    /// </summary>
    public static string CurrentLanguageCode()
    {
        string Code = null;
        // On Android the result comes from java.util.Locale.getDefault(), and the switch below is
        // never reached.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass localeClass = new AndroidJavaClass("java/util/Locale");
            AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
            Code = defaultLocale.Call<string>("getLanguage");
            string countryCode = defaultLocale.Call<string>("getCountry");
            // Only the zh plus TW pair is special-cased; zh plus CN stays "zh", and en plus TW
            // stays "en".
            if (countryCode == "TW" && Code == "zh")
            {
                Code = "zh_tw";
            }
            return Code;
        }
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Afrikaans:
                {
                    Code = "af";
                }
                break;
            case SystemLanguage.Arabic:
                {
                    Code = "ar";
                }
                break;
            case SystemLanguage.Basque:
                {
                    Code = "eu";
                }
                break;
            case SystemLanguage.Belarusian:
                {
                    Code = "be";
                }
                break;
            case SystemLanguage.Bulgarian:
                {
                    Code = "bg";
                }
                break;
            case SystemLanguage.Catalan:
                {
                    Code = "ca";
                }
                break;
            case SystemLanguage.Chinese:
                {
                    Code = "zh";
                }
                break;
            case SystemLanguage.Czech:
                {
                    Code = "cs";
                }
                break;
            case SystemLanguage.Danish:
                {
                    Code = "da";
                }
                break;
            case SystemLanguage.Dutch:
                {
                    Code = "nl";
                }
                break;
            case SystemLanguage.English:
                {
                    Code = "en";
                }
                break;
            case SystemLanguage.Estonian:
                {
                    Code = "et";
                }
                break;
            case SystemLanguage.Faroese:
                {
                    Code = "fo";
                }
                break;
            case SystemLanguage.Finnish:
                {
                    Code = "fi";
                }
                break;
            case SystemLanguage.French:
                {
                    Code = "fr";
                }
                break;
            case SystemLanguage.German:
                {
                    Code = "de";
                }
                break;
            case SystemLanguage.Greek:
                {
                    Code = "el";
                }
                break;
            case SystemLanguage.Hebrew:
                {
                    Code = "he";
                }
                break;
            case SystemLanguage.Hungarian:
                {
                    Code = "hu";
                }
                break;
            case SystemLanguage.Icelandic:
                {
                    Code = "is";
                }
                break;
            case SystemLanguage.Indonesian:
                {
                    Code = "id";
                }
                break;
            case SystemLanguage.Italian:
                {
                    Code = "it";
                }
                break;
            case SystemLanguage.Japanese:
                {
                    Code = "ja";
                }
                break;
            case SystemLanguage.Korean:
                {
                    Code = "ko";
                }
                break;
            case SystemLanguage.Latvian:
                {
                    Code = "lv";
                }
                break;
            case SystemLanguage.Lithuanian:
                {
                    Code = "lt";
                }
                break;
            case SystemLanguage.Norwegian:
                {
                    Code = "nn";
                }
                break;
            case SystemLanguage.Polish:
                {
                    Code = "pl";
                }
                break;
            case SystemLanguage.Portuguese:
                {
                    Code = "pt";
                }
                break;
            case SystemLanguage.Romanian:
                {
                    Code = "ro";
                }
                break;
            case SystemLanguage.Russian:
                {
                    Code = "ru";
                }
                break;
            case SystemLanguage.SerboCroatian:
                {
                    Code = "sr";
                }
                break;
            case SystemLanguage.Slovak:
                {
                    Code = "sk";
                }
                break;
            case SystemLanguage.Slovenian:
                {
                    Code = "sl";
                }
                break;
            case SystemLanguage.Spanish:
                {
                    Code = "es";
                }
                break;
            case SystemLanguage.Swedish:
                {
                    Code = "sv";
                }
                break;
            case SystemLanguage.Thai:
                {
                    Code = "th";
                }
                break;
            case SystemLanguage.Turkish:
                {
                    Code = "tr";
                }
                break;
            case SystemLanguage.Ukrainian:
                {
                    Code = "uk";
                }
                break;
            case SystemLanguage.Vietnamese:
                {
                    Code = "vi";
                }
                break;
            case SystemLanguage.Unknown:
                {
                    Code = "en";
                }
                break;
            // Reached for any SystemLanguage not listed above, which leaves Code null, so callers
            // can receive null.
            default:
                break;
        }

        return Code;

    }

    /// <summary>
    /// Returns the SHA-1 digest as 40 uppercase hex characters. The input is encoded as ASCII, so
    /// each non-ASCII character becomes '?' before hashing, and different strings can then share a
    /// hash.
    /// </summary>
    public static string CreateSha1Hash(string input)
    {
        // Create a new instance of the SHA1CryptoServiceProvider object.
        System.Security.Cryptography.SHA1 sha = new System.Security.Cryptography.SHA1CryptoServiceProvider();

        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);

        // Convert the input string to a byte array and compute the hash.
        byte[] hash = sha.ComputeHash(inputBytes);

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < hash.Length; i++)
        {
            // X2 writes each byte as two uppercase hex digits with a leading zero, so 10 becomes
            // "0A" and the output length stays fixed.
            sBuilder.Append(hash[i].ToString("X2"));
        }

        return sBuilder.ToString();
    }

    //generate a md5 for the input string
    public static string CreateMD5Hash(string input)
    {
        // Create a new instance of the MD5CryptoServiceProvider object.
        System.Security.Cryptography.MD5 md5Hasher = System.Security.Cryptography.MD5.Create();
        // Uses the same ASCII encoding and uppercase hex as CreateSha1Hash, giving 32 characters
        // for the 16-byte MD5 digest.
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        // Convert the input string to a byte array and compute the hash.
        byte[] hash = md5Hasher.ComputeHash(inputBytes);
        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < hash.Length; i++)
        {
            sBuilder.Append(hash[i].ToString("X2"));
        }
        return sBuilder.ToString();
    }
}
