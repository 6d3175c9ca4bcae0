/*
 * Converts colours between RGB and HSV, with hue in degrees from 0 to 360 and saturation and value
 * in 0..1. Extension methods on Color convert to HSV, adjust one component, convert back and keep
 * the original alpha. It also builds arrays filled with one colour, and random colours with random
 * or opaque alpha.
 */
using System;
using UnityEngine;

public static class ColorUtilities
{
    /// <summary>
    /// Black returns saturation 0 and hue -1.
    /// </summary>
    public static void RGBtoHSV(float r, float g, float b, out float h, out float s, out float v)
    {
        float min, max, delta;

        min = Mathf.Min(r, Mathf.Min(g, b));
        max = Mathf.Max(r, Mathf.Max(g, b));

        v = max;            // v
        delta = max - min;
        if (max != 0)
            s = delta / max;        // s
        else
        {
            // r = g = b = 0, so s = 0 and h is undefined
            s = 0;
            h = -1;
            return;
        }
        // For example, (1, 0.5, 0) has red as the maximum and delta 1, which gives 0.5 × 60 = 30
        // degrees. A grey (delta 0) gets hue 0.
        if (r == max)
            h = delta == 0 ? 0 : (g - b) / delta;        // between yellow & magenta
        else if (g == max)
            h = 2 + (b - r) / delta;    // between cyan & yellow
        else
            h = 4 + (r - g) / delta;    // between magenta & cyan

        h = h * 60;             // degrees
        if (h < 0) h += 360;
    }

    public static void HSVtoRGB(out float r, out float g, out float b, float h, float s, float v)
    {
        int i;
        float f, p, q, t;
        if (s == 0)
        {
            // achromatic (grey)
            r = g = b = v;
            return;
        }
        // For example, h 30 with s 1 and v 1 gives sector 0, f 0.5, p 0 and t 0.5, so the result
        // is (1, 0.5, 0), the reverse of the RGBtoHSV example.
        h /= 60;            // sector 0 to 5
        i = Mathf.FloorToInt(h);
        f = h - (float)i;          // fractional part of h
        p = v * (1 - s);
        q = v * (1 - s * f);
        t = v * (1 - s * (1 - f));
        switch (i)
        {
            case 0:
                r = v;
                g = t;
                b = p;
                break;
            case 1:
                r = q;
                g = v;
                b = p;
                break;
            case 2:
                r = p;
                g = v;
                b = t;
                break;
            case 3:
                r = p;
                g = q;
                b = v;
                break;
            case 4:
                r = t;
                g = p;
                b = v;
                break;
            default:        // case 5:
                r = v;
                g = p;
                b = q;
                break;
        }
    }

    public static Color HueShift(this Color c, float hueShift)
    {
        float r, g, b;
        float h, s, v;
        RGBtoHSV(c.r, c.g, c.b, out h, out s, out v);
        h += hueShift;
        // The C# remainder keeps the sign of the dividend, so a negative result is moved up by
        // 360; for example, -30 becomes 330.
        h %= 360f;
        if (h < 0) h += 360f;
        HSVtoRGB(out r, out g, out b, h, s, v);
        return new Color(r, g, b, c.a);
    }

    public static Color ValueShift(this Color c, float valueShift)
    {
        float r, g, b;
        float h, s, v;
        RGBtoHSV(c.r, c.g, c.b, out h, out s, out v);
        v += valueShift;
        // Value wraps around instead of clamping, so 0.8 shifted by 0.3 becomes about 0.1, a
        // darker colour.
        v %= 1f;
        if (v < 0) v += 1f;
        HSVtoRGB(out r, out g, out b, h, s, v);
        return new Color(r, g, b, c.a);
    }

    public static Color SaturationShift(this Color c, float saturationShift)
    {
        float r, g, b;
        float h, s, v;
        RGBtoHSV(c.r, c.g, c.b, out h, out s, out v);
        s += saturationShift;
        // Saturation wraps around in the same way as value does in ValueShift.
        s %= 1f;
        if (s < 0) s += 1f;
        HSVtoRGB(out r, out g, out b, h, s, v);
        return new Color(r, g, b, c.a);
    }

    public static Color SaturationScale(this Color c, float saturationScale)
    {
        float r, g, b;
        float h, s, v;
        RGBtoHSV(c.r, c.g, c.b, out h, out s, out v);
        s *= saturationScale;
        // Unlike SaturationShift, scaling clamps instead of wrapping, so a scale of 2 on
        // saturation 0.7 gives 1.
        s = Mathf.Clamp(s, 0, 1);
        HSVtoRGB(out r, out g, out b, h, s, v);
        return new Color(r, g, b, c.a);
    }

    public static Color[] CreateColorArray(int count, Color color)
    {
        Color[] result = new Color[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = color;
        }
        return result;
    }

    public static Color RandomColor()
    {
        // Alpha is random as well, so the result can be partly or fully transparent.
        return new Color(
          UnityEngine.Random.value,
          UnityEngine.Random.value,
          UnityEngine.Random.value,
          UnityEngine.Random.value
        );
    }

    public static Color RandomOpaqueColor()
    {
        return new Color(
          UnityEngine.Random.value,
          UnityEngine.Random.value,
          UnityEngine.Random.value,
          1f
        );
    }

    public static Color RandomOpaqueColor(float min, float max)
    {
        // Each channel is drawn on its own from the float Random.Range, whose bounds are
        // inclusive.
        return new Color(
          UnityEngine.Random.Range(min, max),
          UnityEngine.Random.Range(min, max),
          UnityEngine.Random.Range(min, max),
          1f
        );
    }
}
