/*
 * Shared lookup tables of digit strings, used to fetch a number's text without formatting it each
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Strings
{
    public static string[] numbers;
    public static string deuxPoints = ":";
    public static string[] shortNumbers = {"0", "1", "2", "3", "4", "5", "6", "7", "8", "9"};    
    public static string[] doubleNumbers = { "00", "01", "02", "03", "04", "05", "06", "07", "08", "09" };   

    static Strings()
    {
        // Filled once, with the strings "0" through "999". numbers[42] gives "42", and any index
        // of 1000 or more is out of range.
        numbers = new string[1000];
        for (int i = 0; i < numbers.Length; i++)
        {
            numbers[i] = i.ToString();
        }
    }
}
