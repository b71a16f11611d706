/*
 * Static helpers for byte buffers: UTF-8 conversion between bytes and strings, ASCII character
 * tests in the style of C's ctype functions, and parsers that read a leading integer or float from
 * a byte array. Both parsers skip whitespace, take an optional sign, then consume digits until the
 * first non-digit, ignoring any trailing bytes.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class ACSUtil
{
    public ACSUtil()
    {
    }

    public static void BytesToString(ref byte[] pbyBuffer, out string stOut)
    {
        stOut = System.Text.Encoding.UTF8.GetString(pbyBuffer);
    }
    public static string BytesToString(ref byte[] pbyBuffer)
    {
        string stTemp;
        BytesToString(ref pbyBuffer, out stTemp);
        return stTemp;
    }

    public static void StringToBytes(ref string stTemp, out byte[] pbyOut)
    {
        pbyOut = System.Text.Encoding.UTF8.GetBytes(stTemp);
    }
    public static byte[] StringToBytes(ref string stTemp)
    {
        byte[] pbyTemp;
        StringToBytes(ref stTemp, out pbyTemp);
        return pbyTemp;
    }

    public static bool isspace(int c)
    {
        // True for space and for codes 9 to 13, which are tab, line feed, vertical tab, form feed
        // and carriage return.
        return c == ' '|| (c <= 13 && c >= 9);
    }

    public static bool isdigit(int c)
    {
        return (c <= '9' && c >= '0');
    }

    public static bool isalnum(int c)
    {
        return (c <= 'z' && c >= 'a') ||
            (c <= 'Z' && c >= 'A') ||
            (c <= '9' && c >= '0');
    }

    public static bool isprint(int c)
    {
        return (c >= 32 && c <= 126);
    }

    public static int toupper(int c)
    {
        // Only ASCII a to z are shifted down by 32; every other code comes back unchanged.
        return ((c <= 'z' && c >= 'a') ? (c - ('a' - 'A')): c);
    }

    public static int BytesToInt(ref byte[] pbyBuffer)
    {
        byte ptr = 0;
        int sign = 1;
        int total = 0;

        while (isspace(pbyBuffer[ptr])) ++ptr;

        switch(pbyBuffer[ptr])
        {
            case (byte)'-': sign = -1; ++ptr; break;
            case (byte)'+': ++ptr; break;
        }

        // Digits accumulate in base 10 until the first non-digit or the end of the buffer, so "
        // -42x" gives 42 with sign -1 and returns -42; a buffer with no digits returns 0.
        while(ptr < pbyBuffer.Length && isdigit(pbyBuffer[ptr]))
        {
            total = (10 * total) + (pbyBuffer[ptr++] - (byte)'0');
        }

        return total * sign;
    }

    private static float powi(int x, int y)
    {
        int i;
        float ret = 1.0f;
        // Repeated multiplication; a y of zero or below leaves the result at 1.
        for (i = 0; i < y; i++)
            ret *= x;
        return ret;
    }

    public static float BytesToFloat(ref byte[] pbyBuffer)
    {
        float value = 0.0f;
        float fact = 0.1f;
        int ex_sign = '+';
        uint ex_val = 0;
        int sign = '+';
        int ptr = 0;

        while (isspace(pbyBuffer[ptr])) ++ptr;

        switch(pbyBuffer[ptr])
        {
            case (byte)'-': sign = pbyBuffer[ptr++]; break;
            case (byte)'+': ++ptr; break;
        }

        while(ptr < pbyBuffer.Length && isdigit(pbyBuffer[ptr]))
            value = (10.0f * value) + pbyBuffer[ptr++] - (byte)'0';

        // One decimal point is skipped; each following digit adds digit times fact, which shrinks
        // tenfold, so "1.25" adds 0.2 and then 0.05.
        if(ptr < pbyBuffer.Length && pbyBuffer[ptr] == (byte)'.') ++ptr;

        while(ptr < pbyBuffer.Length && isdigit(pbyBuffer[ptr]))
        {
            value += (pbyBuffer[ptr++]- (byte)'0') * fact;
            fact /= 10.0f;
        }

        //exponent
        if(ptr < pbyBuffer.Length && toupper(pbyBuffer[ptr]) == (byte)'E')
        {
            ++ptr;
            switch(pbyBuffer[ptr])
            {
                case (byte)'-': ex_sign = pbyBuffer[ptr++]; break;
                case (byte)'+': ++ptr; break;
            }

            while(ptr < pbyBuffer.Length && isdigit(pbyBuffer[ptr]))
                ex_val = 10 * ex_val + pbyBuffer[ptr++] - (byte)'0';

            // The exponent scales the whole value by 10 to the power ex_val, so "1.25e2" gives
            // 1.25 times 100 = 125, and a '-' exponent divides instead.
            if(ex_sign == '-')
                value /= powi(10, (int)ex_val);
            else
                value *= powi(10, (int)ex_val);
        }
        // sign holds the character read rather than -1, so the value is negated once, after the
        // exponent is applied.
        if(sign == '-') value = -value;
        return value;
    }

    public static void ClearArray<T>(ref T[] kArray)
    {
        // Sets every element to its default value (0, null or false) and keeps the length.
        Array.Clear(kArray, 0, kArray.Length);
    }
    public static void SwapValue<T>(ref T a, ref T b)
    {
        T temp = a;
        a = b;
        b = temp;
    }
}
