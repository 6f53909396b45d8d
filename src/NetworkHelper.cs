using System;
using UnityEngine;

public static class NetworkHelper
{
    private const int BitsInLong = 64;

    private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    private static char[] charArray = new char[BitsInLong];

    public static int Vec3ToInt(Vector3 vec, float maxValue)
    {
        // map -128..128 => 0..255
        float scale = 127.0f / maxValue;
        int x = Mathf.FloorToInt(Mathf.Clamp(vec.x, -maxValue, maxValue) * scale) + 128;
        int y = Mathf.FloorToInt(Mathf.Clamp(vec.y, -maxValue, maxValue) * scale) + 128;
        int z = Mathf.FloorToInt(Mathf.Clamp(vec.z, -maxValue, maxValue) * scale) + 128;
        int w = 0;
        return (x << 24) + (y << 16) + (z << 8) + w;
    }

    public static Vector3 IntToVec3(int i, float maxValue)
    {
        // map 0..255 => -128..128
        float scale = 127.0f / maxValue;
        int x = ((i >> 24) & 0xFF) - 128;
        int y = ((i >> 16) & 0xFF) - 128;
        int z = ((i >> 8) & 0xFF) - 128;
        var vec = new Vector3(x, y, z);
        return vec/scale;
    }

    public static int QuatToInt(Quaternion rot)
    {
        // map -1..1 => 0..255
        int x = Mathf.FloorToInt(rot.x*127.0f) + 128;
        int y = Mathf.FloorToInt(rot.y*127.0f) + 128;
        int z = Mathf.FloorToInt(rot.z*127.0f) + 128;
        int w = Mathf.FloorToInt(rot.w*127.0f) + 128;
        return (x << 24) + (y << 16) + (z << 8) + w;
    }

    public static Quaternion IntToQuat(int i)
    {
        // map 0..255 => -1..1
        int x = ((i >> 24) & 0xFF) - 128;
        int y = ((i >> 16) & 0xFF) - 128;
        int z = ((i >> 8) & 0xFF) - 128;
        int w = ((i >> 0) & 0xFF) - 128;
        return new Quaternion(x/127.0f, y/127.0f, z/127.0f, w/127.0f);
    }

    /// <summary>
    /// Converts the given number from the numeral system with the
    /// specified radix (in the range [2, 36]) to a decimal number.
    /// </summary>
    /// <param name="number">The number to convert.</param>
    /// <param name="radix">The radix of the source numeral system (in the range [2, 36]).</param>
    public static int ArbitraryToDecimalSystem(String number, int radix)
    {
        if (radix < 2 || radix > Digits.Length)
            throw new ArgumentException("The radix must be >= 2 and <= " + Digits.Length);

        if (string.IsNullOrEmpty(number))
            return 0;

        int decVal = 0, pos = 1;

        for (int i = number.Length - 1; i >= 0; i--)
        {
            char c = number[i];
            if (i == 0 && c == '-')
            {
                decVal = -decVal;
                break;
            }

            int index = Digits.IndexOf(c);

            if (index == -1)
                throw new ArgumentException(
                    "Invalid character in the arbitrary numeral system number",
                    "number");

            decVal += index*pos;
            pos *= radix;
        }

        return decVal;
    }

    /// <summary>
    /// Converts the given decimal number to the numeral system with the
    /// specified radix (in the range [2, 36]).
    /// </summary>
    /// <param name="decimalNumber">The number to convert.</param>
    /// <param name="radix">The radix of the destination numeral system (in the range [2, 36]).</param>
    public static string DecimalToArbitrarySystem(int decimalNumber, int radix)
    {
        if (radix < 2 || radix > Digits.Length)
            throw new ArgumentException("The radix must be >= 2 and <= " + Digits.Length);

        if (decimalNumber == 0)
            return "0";

        int index = BitsInLong - 1;
        int currentNumber = Math.Abs(decimalNumber);

        while (currentNumber != 0)
        {
            int remainder = currentNumber%radix;
            charArray[index--] = Digits[remainder];
            currentNumber = currentNumber/radix;
        }

        string result = new String(charArray, index + 1, BitsInLong - index - 1);
        if (decimalNumber < 0)
        {
            result = "-" + result;
        }

        return result;
    }
}
