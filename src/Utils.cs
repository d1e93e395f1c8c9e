/*
 * Static helpers for display text and spawning. NumberAbbreviation divides a count by a power of a
 * thousand and adds a suffix, SecondsTimeToStandardStr turns a second count into clock text, and
 * CreateGameObject instantiates a prefab, places it with SetPosition and can return one of its
 * components.
 */
using System.Numerics;
using System.Text;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
public static class Utils
{
    public static string NumberAbbreviation(long num)
    {
        // Values below 1000, negatives included, print unchanged; larger ones are divided as float
        // and keep two decimals, e.g. 1500 gives 1.50K and 2345678 gives 2.35M, with B from one
        // billion up.
        if (num < 1000)
        {
            return num.ToString();
        }
        else if (num > 0 && num < 1000000)
        {
            return ((num / 1000f).ToString("f2") + "K");
        }
        else if (num >= 1000000 && num < 1000000000)
        {
            return ((num / 1000000f).ToString("f2") + "M");
        }
        else if (num >= 1000000000)
        {
            return ((num / 1000000000f).ToString("f2") + "B");
        }
        else
        {
            return num.ToString();
        }
    }

    public static string NumberAbbreviation(BigInteger num)
    {
        // Same rules as the long overload plus a T step from 10^12; the BigInteger is cast to
        // float first, so very large values keep only float precision.
        if (num < 1000)
        {
            return num.ToString();
        }
        else if (num >= 1000 && num < 1000000)
        {
            return (((float)num / 1000f).ToString("f2") + "K");
        }
        else if (num >= 1000000 && num < 1000000000)
        {
            return (((float)num / 1000000f).ToString("f2") + "M");
        }
        else if (num >= 1000000000 && num < 1000000000000)
        {
            return (((float)num / 1000000000f).ToString("f2") + "B");
        }
        else if (num >= 1000000000000)
        {
            return (((float)num / 1000000000000f).ToString("f2") + "T");
        }
        else
        {
            return num.ToString();
        }
    }

    public static string SecondsTimeToStandardStr(int t)
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Under a minute only the seconds are padded behind a fixed 00: prefix, e.g. 7 gives
        // 00:07.
        if (t < 60)
        {
            stringBuilder.Append("00:");
            stringBuilder.Append(t.ToString("00"));
            return stringBuilder.ToString();
        }

        if (t >= 60 && t < 3600)
        {
            // Example: 75 gives 01:15.
            int min = t / 60;
            int sec = t % 60;
            stringBuilder.Append(min.ToString("00"));
            stringBuilder.Append(":");
            stringBuilder.Append(sec.ToString("00"));

            return stringBuilder.ToString();
        }

        if (t >= 3600)
        {
            // Example: 3725 gives min 62, hour 1, then min 2 and sec 5, so 01:02:05; from 24 hours
            // an unpadded day count is prefixed, e.g. 90061 gives 1:01:01:01.
            int min = t / 60;
            int hour = min / 60;
            min = min - (hour * 60);
            int sec = t % 60;

            int day = hour > 23 ? hour / 24 : 0;

            if (day > 0)
            {
                hour -= day * 24;
                stringBuilder.Append(day);
                stringBuilder.Append(":");
            }

            stringBuilder.Append(hour.ToString("00"));
            stringBuilder.Append(":");

            stringBuilder.Append(min.ToString("00"));
            stringBuilder.Append(":");

            stringBuilder.Append(sec.ToString("00"));

            return stringBuilder.ToString();
        }

        return t.ToString();
    }


    public static GameObject CreateGameObject(GameObject prefab, Vector3 pos)
    {
        var gameObj = Object.Instantiate(prefab);
        gameObj.SetPosition(pos);
        return gameObj;
    }

    public static T CreateGameObject<T>(GameObject prefab, Vector3 pos) where T : MonoBehaviour
    {
        var gameObj = Object.Instantiate(prefab);
        gameObj.SetPosition(pos);
        // GetComponent returns null when the new instance has no component of type T.
        return gameObj.GetComponent<T>();
    }

    public static GameObject CreateGameObject(GameObject prefab, Transform parent, Vector3 pos)
    {
        // The copy is parented first and then moved with SetPosition.
        var gameObj = Object.Instantiate(prefab, parent);
        gameObj.SetPosition(pos);
        return gameObj;
    }

    public static T CreateGameObject<T>(GameObject prefab, Transform parent, Vector3 pos) where T : MonoBehaviour
    {
        var gameObj = Object.Instantiate(prefab, parent);
        gameObj.SetPosition(pos);
        return gameObj.GetComponent<T>();
    }
}
