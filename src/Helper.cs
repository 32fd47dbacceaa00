/*
 * Formats chip amounts for display and converts player and card names. Amounts are shortened by
 * cutting groups of three digits and appending the convertDataKeys entry whose index counts the
 * groups cut, so that list must be set before any money call. The decimal and string ConvertMoney
 * overloads and SmallMoney all run through ConvertToDecimalPrefixes; the MoneyDisplayMode overload
 * works on its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;

public class Helper
{

    /// <summary>
    /// Suffix list; entry 0 goes on an amount with no group cut.
    /// </summary>
    public List<string> convertDataKeys;
    public string ConvertMoney(decimal money, int limit=0, bool point=false)
    {
        // Only the magnitude is shown: a negative amount is flipped, so no minus sign reaches the
        // output.
        if (money < 0)
        {
            money *= -1;
        }
        // decimal.ToString follows the current culture and may carry fraction digits. Once the key
        // check passes, the prefix code cuts the text at its first '.'.
        return ConvertToDecimalPrefixes(money.ToString(), limit, point);
    }
    public string ConvertMoney(string money, int limit, bool point=false)
    {
        return ConvertToDecimalPrefixes(money, limit, point);
    }

    /// <summary>
    /// Adds one more digit after the leading group. The digit is inserted at position length % 3,
    /// or at 3 when the length is a multiple of 3, and only when it is not '0'. Amounts of up to 3
    /// digits have no such digit, and with limit 0 the prefix result already carries its fraction,
    /// so both are returned as the prefix code gives them.
    /// </summary>
    public string SmallMoney(string money, int limit=0, bool point=false)
    {
        string result = ConvertToDecimalPrefixes(money, limit, point);
        // This difference is money.Length % 3, the size of the leading group. Example with enough
        // keys: "1234567" with limit 3 yields "1" plus key 2; money[1] is '2', so ".2" goes in at
        // index 1, giving "1.2" plus key 2.
        if (money.Length - (money.Length / 3 * 3) != 0)
        {
            if (limit > 0 && money.Length > 3 && money[money.Length - ((money.Length / 3 * 3))] != '0')
            {
                result = result.Insert(money.Length - ((money.Length / 3 * 3)), "." + money[money.Length - ((money.Length / 3 * 3))]);
            }
        }
        else if (limit > 0 && money.Length > 3 && money[3] != '0')
        {
            // A length that is a multiple of three has a 3-digit lead: "123456" with limit 3
            // yields "123" plus key 1, and money[3] = '4' makes it "123.4". The '.' here is
            // literal, not the culture's separator.
            result = result.Insert(3, "." + money[3]);
        }
        return result;
    }

    /// <summary>
    /// With limit above zero, keeps about limit leading digits, strips trailing "000" groups and
    /// formats with decimal.ToString. With limit zero or less, it builds the lead plus the next
    /// group's significant digits by hand. digit_limit counts the groups cut and selects the
    /// suffix.
    /// </summary>
    private string ConvertToDecimalPrefixes(string money, int limit, bool point=false)
    {
        string buffer = string.Empty;
        int size = money.Length;
        int count = size / 3;
        int digit_limit = 0;

        buffer = money;
        if (limit > 0)
        {
            // If convertDataKeys has fewer entries than count, which is computed from the raw
            // text, no cutting happens and digit_limit stays 0.
            if (convertDataKeys.Count > 0 && convertDataKeys.Count >= count)
            {
                if (money.Contains("."))
                {
                    money = money.Substring(0, money.IndexOf("."));
                }

                int lim = limit == 0 ? 9 : limit;

                // Example with enough keys: "1234567", limit 4. digit_limit is 2 and the lead "1"
                // is taken. (4 - 1) / 3 = 1 group is added back, so buffer becomes "1234" at
                // digit_limit 1, shown as "1,234" plus key 1. With limit 3 nothing fits back,
                // giving "1" plus key 2.
                if (money.Length > lim)
                {
                    digit_limit = money.Length / 3;
                    if (money.Length - (digit_limit * 3) != 0)
                    {
                        buffer = money.Substring(0, money.Length - (digit_limit * 3));
                    }
                    else
                    {
                        // The first group stays whole, so one less step is counted.
                        buffer = money.Substring(0, 3);
                        digit_limit--;
                    }
                   
                    if (buffer.Length < lim)
                    {
                        int addedGroups = (lim - buffer.Length) / 3;
                        int addedDigits = addedGroups * 3;
                        digit_limit -= addedGroups;
                        buffer = money.Substring(0, buffer.Length + addedDigits);
                    }
                }

                if (buffer.Length > lim && buffer.Length > 3)
                {
                    buffer = buffer.Substring(0, buffer.Length - 3);
                    digit_limit++;
                }
            }
            // This custom format prints an integer with the culture's group separator. A value of
            // 0 prints as an empty string, since '#' shows no insignificant zeros.
            string format = "###,###";
            // Trailing "000" groups are stripped while the buffer stays longer than three digits,
            // each raising digit_limit: "5000" with limit 4 becomes "5" plus key 1.
            if (buffer.Length > 3)
            {
                int groupCount = buffer.Length / 3;
                for (int i = 0; i < groupCount; i++)
                {
                    string lastGroup = buffer.Substring(buffer.Length - 3, 3);
                    if (lastGroup == "000")
                    {
                        buffer = buffer.Substring(0, buffer.Length - 3);
                        digit_limit++;
                    }
                    else
                        break;

                    if (buffer.Length <= 3)
                        break;
                }
            }
            decimal result = Convert.ToDecimal(buffer);
            if (point == true)
            {
                // The "###,###" format uses the current culture's group separator, so the step below
                // turns that separator into the culture's decimal separator.
                string group = System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
                buffer = result.ToString(format);
                // Input "1230000" with limit 4 arrives here as 1230 at key 1, and the step below
                // can move it to key 2.
                if (buffer.Length > 3)
                {
                    string lastDigits = buffer.Substring(buffer.Length - 3, 3);
                    char[] chars = lastDigits.ToCharArray();
                    string chunk = chars[2].ToString();
                    // With point set, "1,230" in one suffix step becomes "1.23" in the next step,
                    // and "1,200" becomes "1.2".
                    // No step is taken past the last key.
                    if (chunk == "0" && digit_limit < convertDataKeys.Count - 1)
                    {
                        digit_limit++;
                        buffer = buffer.Substring(0, buffer.Length - 1);
                        chunk = chars[1].ToString();
                        if (chunk == "0")
                            buffer = buffer.Substring(0, buffer.Length - 1);
                        if (buffer.Contains(group))
                        {
                            int indx = buffer.LastIndexOf(group);
                            string part1 = buffer.Substring(0, indx);
                            string part2 = buffer.Substring(indx + group.Length, buffer.Length - (indx + group.Length));
                            buffer = part1 + System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + part2;
                        }
                    }
                }
                buffer += convertDataKeys[digit_limit];
            }
            else
                buffer = result.ToString(format) + convertDataKeys[digit_limit];
        }
        else
        {
            // With limit zero or less, the text is built by hand with a literal ',' instead of the
            // culture's separator.
            if (convertDataKeys.Count > 0 && convertDataKeys.Count >= count)
            {
                if (money.Contains("."))
                {
                    money = money.Substring(0, money.IndexOf("."));
                }

                if (money.Length <= 3)
                {
                    buffer = money;
                }
                else
                {
                    char[] chars = money.ToCharArray();
                    digit_limit = money.Length / 3;
                    if (money.Length > digit_limit * 3)
                    {
                        int leadLength = money.Length - (digit_limit * 3);
                        buffer = money.Substring(0, leadLength);
                        // Example: "1250000" has the lead "1" and digit_limit 2. The next group
                        // "250" ends in 0 but its middle digit is 5, so two digits follow, giving
                        // "1,25" plus key 2. If all three digits are 0, only the lead is kept.
                        if (chars[leadLength + 2].ToString() != "0")
                        {
                            buffer = buffer + "," + money.Substring(leadLength, 3);
                        }
                        else if (chars[leadLength + 1].ToString() != "0")
                        {
                            buffer = buffer + "," + money.Substring(leadLength, 2);
                        }
                        else if (chars[leadLength].ToString() != "0")
                        {
                            buffer = buffer + "," + money.Substring(leadLength, 1);
                        }
                    }
                    else
                    {
                        // A length divisible by three keeps a 3-digit lead and one step less:
                        // "123400" becomes "123,4" plus key 1.
                        buffer = money.Substring(0, 3);
                        if (chars[5].ToString() != "0")
                        {
                            buffer = buffer + "," + money.Substring(3, 3);
                        }
                        else if (chars[4].ToString() != "0")
                        {
                            buffer = buffer + "," + money.Substring(3, 2);
                        }
                        else if (chars[3].ToString() != "0")
                        {
                            buffer = buffer + "," + money.Substring(3, 1);
                        }
                        digit_limit--;
                    }
                }
            }
            buffer += convertDataKeys[digit_limit];
        }
        return buffer;
    }

    /// <summary>
    /// Formats a digit string by mode. SHORT, LONG and FLOAT cut only trailing "000" groups.
    /// SHORT_CUT cuts any groups and can keep part of the last one as a fraction. NUMBER adds no
    /// suffix. POSTFIX keeps every digit and uses key 0 for non-zero values. The digits are then
    /// grouped with ',', a '.' fraction is added, and the suffix follows after space.
    /// </summary>
    public string ConvertMoney(string valStr, MoneyDisplayMode mode = MoneyDisplayMode.MODE_SHORT, int fdigits = 0, string space = null, List<string> plist = null)
    {
        List<string> keys = convertDataKeys;
        // Cutting goes on while the digit count, plus one for a non-empty current key, exceeds
        // maxLength and a higher key exists.
        int maxLength = 4;
        string firstKey = valStr != "0" ? keys[0] : string.Empty;
        int keyIndex = -1;
        int step = 0;
        string fraction = string.Empty;
        string separator = ",";
        if (space == null)
        {
            space = mode == MoneyDisplayMode.MODE_LONG ? " " : string.Empty;
        }
        switch (mode)
        {
            case MoneyDisplayMode.MODE_POSTFIX:
                keyIndex = keys.IndexOf(firstKey);
                break;
            case MoneyDisplayMode.MODE_NUMBER:
            {
                firstKey = string.Empty;
                keyIndex = -1;
                break;
            }
            case MoneyDisplayMode.MODE_SHORT_CUT:
                // Example with at least three keys and key 1 non-empty: "1234567" drops "567" (7 >
                // 4), then "234" (4 + 1 > 4), leaving "1" at step 2 with fraction "234", since
                // each cut overwrites the fraction.
                while (valStr.Length + (keys[step] != string.Empty ? 1 : 0) > maxLength && step < keys.Count - 1)
                {
                    fraction = valStr.Substring(valStr.Length - 3, 3);
                    valStr = valStr.Substring(0, valStr.Length - 3);
                    step++;
                }
                if (valStr != "0")
                {
                    keyIndex = step;
                }
                break;
            case MoneyDisplayMode.MODE_FLOAT:
            case MoneyDisplayMode.MODE_LONG:
            case MoneyDisplayMode.MODE_SHORT:
            default:
                // "5000000" drops two "000" groups to "5" at step 2 if key 1 is non-empty, while
                // "1234567" stays whole with key 0.
                while (valStr.Length + (keys[step] != string.Empty ? 1 : 0) > maxLength && step < keys.Count - 1 && valStr.Substring(valStr.Length - 3, 3) == "000")
                {
                    valStr = valStr.Substring(0, valStr.Length - 3);
                    step++;
                }
                if (valStr != "0")
                {
                    keyIndex = step;
                }
                break;
        }
        if (mode == MoneyDisplayMode.MODE_FLOAT || mode == MoneyDisplayMode.MODE_LONG)
        {
            // A four- or five-digit value whose last group ends in 0 moves one step up with a
            // fraction: "2500" at key 0 becomes "2.5" with key 1, while "1234" stays "1,234".
            if (valStr.Length > 3 && valStr.Length < 6 && keyIndex < keys.Count - 1)
            {
                fraction = valStr.Substring(valStr.Length - 3, 3);
                while (fraction.Length > 0 && fraction[fraction.Length - 1].ToString() == "0")
                {
                    fraction = fraction.Substring(0, fraction.Length - 1);
                }
                if (fraction.Length != 3)
                {
                    valStr = valStr.Substring(0, valStr.Length - 3);
                    keyIndex++;
                }
                else
                {
                    fraction = string.Empty;
                }
            }
        }
        // Continuing the SHORT_CUT example, fdigits 1 keeps "2" for "1.2", 3 or more keeps all of
        // "234", and 0 or less drops the fraction; trailing zeros are then trimmed.
        if (mode == MoneyDisplayMode.MODE_SHORT_CUT)
        {
            if (fdigits > 0)
            {
                if (fdigits == 1)
                {
                    if (fraction != string.Empty)
                    {
                        fraction = fraction.Substring(0, 1);
                    }
                }
                else if (fdigits == 2 && fraction != string.Empty)
                {
                    fraction = fraction.Substring(0, 2);
                }
                while (fraction.Length > 0 && fraction[fraction.Length - 1].ToString() == "0")
                {
                    fraction = fraction.Substring(0, fraction.Length - 1);
                }
            }
            else
            {
                fraction = string.Empty;
            }
        }
        // "1234567" gives groups = ceil(7 / 3) - 1 = 2, so commas go in 6 and then 3 digits from
        // the end, making "1,234,567". This ',' and the '.' below ignore the culture.
        int groups = (int)Mathf.Ceil(valStr.Length / 3f) - 1;
        if (groups > 0)
        {
            step = groups;
            while (step > 0)
            {
                valStr = valStr.Substring(0, valStr.Length - 3 * step) + separator + valStr.Substring(valStr.Length - 3 * step, 3 * step);
                step--;
            }
        }
        if (fraction.Length > 0)
        {
            valStr = valStr + "." + fraction;
        }
        // keyIndex stays negative for NUMBER, for "0" after cutting, and for a failed POSTFIX
        // lookup; all of these give no suffix.
        string suffix = (keyIndex >= 0) ? keys[keyIndex] : string.Empty;
        if (suffix != string.Empty && mode == MoneyDisplayMode.MODE_LONG)
        {
            suffix = keys[keyIndex].ToUpper();
        }
        return valStr + (suffix == string.Empty ? string.Empty : space + suffix);
    }


    /// <summary>
    /// Конвертация имени игрока в столе
    /// </summary>
    /// <param name="name">имя</param>
    /// <param name="lenght">требуемая длина</param>
    /// <returns></returns>
    public string ConvertPlayerName(string name, int lenght)
    {
        string result = string.Empty;
        if (name.Length <= lenght)
        {
            result += name;
        }
        else
        {
            // A longer name is cut after its first word, keeping the space, when that fits;
            // otherwise it is cut at lenght. "Ab Cdefgh" with 6 gives "Ab ", and "Abcdefgh" gives
            // "Abcdef". A space at index 0 does not count.
            int firstSpace = name.IndexOf(" ");
            if (firstSpace > 0 && firstSpace + 1 <= lenght)
            {
                result += name.Substring(0, firstSpace + 1);
            }
            else
            {
                result += name.Substring(0, lenght);
            }
        }
        return result;
    }

    /// <summary>
    /// Конвертация имени карты в символы
    /// </summary>
    /// <param name="card">карта</param>
    /// <returns>отконвертированный символ</returns>
    public string ConvertCardsNameToSymbol(string card)
    {
        // card must contain '_'. The text before the first one is the rank and the rest is the
        // suit, so "QUEEN_HEARTS" gives "Q♥" and "TEN_CLUBS" gives "10♣".
        int underscore = card.IndexOf("_");

        string rank = card.Substring(0, underscore);
        string suit = card.Substring(underscore + 1);
        string result = string.Empty;
        switch (rank)
        {
            case "TWO": result += "2"; break;
            case "THREE": result += "3"; break;
            case "FOUR": result += "4"; break;
            case "FIVE": result += "5"; break;
            case "SIX": result += "6"; break;
            case "SEVEN": result += "7"; break;
            case "EIGHT": result += "8"; break;
            case "NINE": result += "9"; break;
            case "TEN": result += "10"; break;
            case "JACK": result += "J"; break;
            case "QUEEN": result += "Q"; break;
            case "KING": result += "K"; break;
            case "ACE": result += "A"; break;
            // An unknown rank or suit is logged and adds nothing to the result.
            default: Debug.Log("Error " + rank); break;
        }
        {
            switch (suit)
            {
                case "CLUBS": result += "♣"; break;
                case "SPADES": result += "♠"; break;
                case "DIAMONDS": result += "♦"; break;
                case "HEARTS": result += "♥"; break;
                default: Debug.Log("Error " + suit); break;
            }
        }
        return result;
    }
}
