/*
 * Represents non-negative whole numbers of any length as BigDecimal, a list of decimal digits
 * stored least significant first. It parses them from strings or decimals, adds, subtracts and
 * multiplies by a decimal digit by digit, and compares them. The arithmetic operators mostly
 * change an operand's digit list in place and return that same object. Subtraction returns a new 0
 * when the result would be negative, and adding a decimal at least as long as the number builds a
 * new object. Comparisons rank by digit count first, so they rely on numbers carrying no leading
 * zeros.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChipsConverter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void ConvertAmount(string value)
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void Awake()
    {
    }
}

/// <summary>
/// Every value is a non-negative integer; IComparable is met through CompareTo, which turns the
/// other object into a BigDecimal by its string form.
/// </summary>
public class BigDecimal : System.IComparable
{

    #region Constructors

    /// <summary>
    /// Parses each character as one digit and reverses so index 0 holds the units: "405" becomes
    /// [5,0,4]. Every character must be a digit, or decimal.Parse throws a FormatException.
    /// </summary>
    public BigDecimal(string value)
    {
        layers = new List<decimal>();
        for (int length = value.Length, index = 0; index < length; index++)
        {
            layers.Add(decimal.Parse(value[index].ToString()));
        }


        layers.Reverse();

    }

    /// <summary>
    /// Takes the characters of value.ToString() the same way, so only whole non-negative values
    /// parse: 120m gives [0,2,1].
    /// </summary>
    public BigDecimal(decimal value)
    {
        layers = new List<decimal>();

        int length = value.ToString().Length;
        string digits = value.ToString();
        for (int index = 0; index < length; index++)
        {
            layers.Add(decimal.Parse(digits[index].ToString()));
        }


        layers.Reverse();

    }

    /// <summary>
    /// Starts with no digits; callers fill layers themselves, as the subtraction operators do for
    /// their 0 result.
    /// </summary>
    public BigDecimal()
    {
        layers = new List<decimal>();
    }

    #endregion

    #region Field Region

    /// <summary>
    /// Digits 0 to 9, least significant first, so [2,5] is 52. The arithmetic operators change this
    /// list in place, so an operand passed to +, - or * may hold a new value afterwards.
    /// </summary>
    public List<decimal> layers;

    #endregion

    #region OverridingZone

    /// <summary>
    /// Reverses to read from the top digit, joins the digits, then reverses back so layers keeps
    /// its order: [2,5] gives "52".
    /// </summary>
    public override string ToString()
    {
        string value = string.Empty;

        layers.Reverse();
        for (int i = 0; i < layers.Count; i++)
        {
            value += layers[i].ToString();
        }
        layers.Reverse();
        return value;
    }

    /// <summary>
    /// Parses obj's string form and compares digit lists with the overloaded ==, so obj may be a
    /// BigDecimal, a digit string or a whole non-negative number.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (this == new BigDecimal(obj.ToString()))
        {
            return true;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Parses obj's string form, then tests &gt; and &lt; in turn; equal digit lists give 0.
    /// Example: [2,5] against "45" gives 1.
    /// </summary>
    public int CompareTo(object obj)
    {
        BigDecimal value = new BigDecimal(obj.ToString());
        if (this > value)
        {
            return 1;
        }
        if (this < value)
        {
            return -1;
        }
        return 0;
    }

    #endregion

    #region StaticOverridingZone

    #region Plus

    /// <summary>
    /// Adds into whichever operand has more digits, with bg2 taken on a tie, and returns that
    /// operand, so it holds the sum afterwards.
    /// </summary>
    public static BigDecimal operator +(BigDecimal bg1, BigDecimal bg2)
    {
        BigDecimal big = new BigDecimal();
        BigDecimal little = new BigDecimal();

        if (bg1.layers.Count > bg2.layers.Count)
        {
            big = bg1;
        }
        else
        {
            big = bg2;
        }

        // The overloaded == compares digits, so the references are compared here.
        if (ReferenceEquals(big, bg1))
        {
            little = bg2;
        }
        else
        {
            little = bg1;
        }
        // Digit-wise add with carry. Example: 47 + 5 is [7,4] + [5]. 7+5=12 leaves 2 and carries 1
        // into 4, giving [2,5], which is 52. The loop runs over all of big's digits, taking little's
        // missing digits as 0, so a carry into a 9 goes on to the next digit.
        for (int j = 0; j < big.layers.Count; j++)
        {
            decimal digit = j < little.layers.Count ? little.layers[j] : 0;
            if (big.layers[j] + digit > 9)
            {
                big.layers[j] = big.layers[j] + digit - 10;
                // A carry out of the top digit appends a new top digit. Example: 95 + 5 is [5,9] +
                // [5]; 5+5 leaves 0 and makes the 9 a 10, which then leaves 0 and appends 1,
                // giving [0,0,1], which is 100.
                if (j + 1 == big.layers.Count)
                {
                    big.layers.Add(1);
                }
                else
                {
                    big.layers[j + 1] = big.layers[j + 1] + 1;
                }

            }
            else
            {
                big.layers[j] = big.layers[j] + digit;
            }
        }

        UnityEngine.Debug.LogError(big);
        return big;
    }

    /// <summary>
    /// Takes the decimal's string length as its digit count. If bg1 is longer, it is changed and
    /// returned; otherwise the sum is built in a new BigDecimal parsed from bg2 and bg1 stays as it
    /// was. Example: [5] + 95m gives a new [0,0,1], which is 100.
    /// </summary>
    public static BigDecimal operator +(BigDecimal bg1, decimal bg2)
    {
        BigDecimal big = new BigDecimal();
        BigDecimal little = new BigDecimal();

        if (bg1.layers.Count > bg2.ToString().Length)
        {
            big = bg1;
            little = new BigDecimal(bg2.ToString());
        }
        else
        {
            little = bg1;
            big = new BigDecimal(bg2.ToString());
        }


        for (int j = 0; j < big.layers.Count; j++)
        {
            decimal digit = j < little.layers.Count ? little.layers[j] : 0;
            if (big.layers[j] + digit > 9)
            {
                big.layers[j] = big.layers[j] + digit - 10;
                if (j + 1 == big.layers.Count)
                {
                    big.layers.Add(1);
                }
                else
                {
                    big.layers[j + 1] = big.layers[j + 1] + 1;
                }

            }
            else
            {
                big.layers[j] = big.layers[j] + digit;
            }
        }

        UnityEngine.Debug.LogError(big);
        return big;
    }

    #endregion

    #region Minus

    /// <summary>
    /// The result is never negative. If bg1 is less than bg2, a new single-digit 0 is returned.
    /// Otherwise bg1 itself is changed, its leading zeros dropped, and returned.
    /// </summary>
    public static BigDecimal operator -(BigDecimal bg1, BigDecimal bg2)
    {
        if (bg1 < bg2)
        {
            // The 0 is a new object, so neither operand is changed when bg1 is smaller.
            BigDecimal zero = new BigDecimal();
            zero.layers = new List<decimal>();
            zero.layers.Add(0);

            UnityEngine.Debug.LogError(zero);
            return zero;
        }
        for (int j = 0; j < bg2.layers.Count; j++)
        {
            if (bg1.layers[j] - bg2.layers[j] < 0)
            {
                // A borrow takes 1 from the next non-zero digit, and the zeros on the way become 9.
                // Example: 52 - 7 is [2,5] - [7]. The 5 becomes 4, then 2+10-7=5, giving [5,4],
                // which is 45. A top digit that becomes 0 is dropped.
                int k = j + 1;
                while (bg1.layers[k] == 0)
                {
                    bg1.layers[k] = 9;
                    k++;
                }
                // Example: 100 - 1 is [0,0,1] - [1]. The middle 0 becomes 9, the top 1 would
                // become 0 and is removed, and the units become 0+10-1=9, giving [9,9], which is
                // 99.
                if (bg1.layers[k] - 1 == 0 && k + 1 == bg1.layers.Count)
                {
                    bg1.layers.RemoveAt(k);
                }
                else
                {
                    bg1.layers[k] = bg1.layers[k] - 1;
                }

                bg1.layers[j] = bg1.layers[j] + 10 - bg2.layers[j];
            }
            else
            {
                bg1.layers[j] = bg1.layers[j] - bg2.layers[j];
            }
        }
        // Comparisons go by digit count first, so zeros left on top are dropped.
        while (bg1.layers.Count > 1 && bg1.layers[bg1.layers.Count - 1] == 0)
        {
            bg1.layers.RemoveAt(bg1.layers.Count - 1);
        }
        UnityEngine.Debug.LogError(bg1);
        return bg1;
    }

    /// <summary>
    /// Same borrow steps as the BigDecimal overload, run against a temporary BigDecimal parsed from
    /// bg2. The smaller-than check uses the decimal overload of &lt;, and bg1 is changed and
    /// returned unless it is smaller.
    /// </summary>
    public static BigDecimal operator -(BigDecimal bg1, decimal bg2)
    {
        if (bg1 < bg2)
        {
            BigDecimal zero = new BigDecimal();
            zero.layers = new List<decimal>();
            zero.layers.Add(0);

            UnityEngine.Debug.LogError(zero);
            return zero;
        }

        BigDecimal little = new BigDecimal(bg2.ToString());

        for (int j = 0; j < little.layers.Count; j++)
        {
            if (bg1.layers[j] - little.layers[j] < 0)
            {
                int k = j + 1;
                while (bg1.layers[k] == 0)
                {
                    bg1.layers[k] = 9;
                    k++;
                }
                if (bg1.layers[k] - 1 == 0 && k + 1 == bg1.layers.Count)
                {
                    bg1.layers.RemoveAt(k);
                }
                else
                {
                    bg1.layers[k] = bg1.layers[k] - 1;
                }

                bg1.layers[j] = bg1.layers[j] + 10 - little.layers[j];
            }
            else
            {
                bg1.layers[j] = bg1.layers[j] - little.layers[j];
            }
        }
        while (bg1.layers.Count > 1 && bg1.layers[bg1.layers.Count - 1] == 0)
        {
            bg1.layers.RemoveAt(bg1.layers.Count - 1);
        }
        UnityEngine.Debug.LogError(bg1);
        return bg1;
    }



    #endregion

    #region Multiplication

    /// <summary>
    /// Multiplies every digit of bg1 in place and returns bg1. Example: 57 * 3 is [7,5]; 7*3=21
    /// leaves 1 and carries 2, 5*3+2=17 is the top digit, so a 0 is appended, 7 stays and 1
    /// carries, and the new digit becomes 0*3+1=1, giving [1,7,1], which is 171.
    /// </summary>
    public static BigDecimal operator *(BigDecimal bg1, decimal bg2)
    {
        // The carry of each digit's product is added to the next digit's product. An overflowing
        // top digit appends a 0 that takes the carry on the next pass.
        decimal carry = 0;
        for (int i = 0; i < bg1.layers.Count; i++)
        {
            bg1.layers[i] = bg1.layers[i] * bg2 + carry;
            carry = 0;
            if (bg1.layers[i] > 9)
            {
                if (i + 1 == bg1.layers.Count)
                {
                    bg1.layers.Add(0);
                    // The carry can exceed 9 for multipliers above 9; each appended 0 takes it and
                    // splits it again, so [9] * 100 passes 90, then 9, upward and ends as [0,0,9].
                    carry = decimal.Truncate(bg1.layers[i] / 10);
                    bg1.layers[i] = bg1.layers[i] % 10;
                }
                else
                {
                    carry = decimal.Truncate(bg1.layers[i] / 10);
                    bg1.layers[i] = bg1.layers[i] % 10;
                }
            }
        }
        return bg1;
    }

    #endregion

    #region EqualOrLess

    /// <summary>
    /// Both this and &lt;= combine a strict overload with the digit-wise ==.
    /// </summary>
    public static bool operator >=(BigDecimal bg1, BigDecimal bg2)
    {
        if (bg1 > bg2 || bg1 == bg2)
        {
            return true;
        }
        return false;
    }

    public static bool operator <=(BigDecimal bg1, BigDecimal bg2)
    {
        if (bg1 < bg2 || bg1 == bg2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fewer digits means smaller. At equal length both lists are reversed to compare from the top
    /// digit and reversed back before every return, so neither operand's order changes. Example:
    /// [2,5] &lt; [7,4] compares 5 with 4 first and returns false.
    /// </summary>
    public static bool operator <(BigDecimal bg1, BigDecimal bg2)
    {
        if (bg1.layers.Count < bg2.layers.Count)
        {
            return true;
        }
        if (bg1.layers.Count > bg2.layers.Count)
        {
            return false;
        }

        bg1.layers.Reverse();
        bg2.layers.Reverse();
        for (int j = 0; j < bg1.layers.Count; j++)
        {
            if (bg1.layers[j] > bg2.layers[j])
            {
                bg1.layers.Reverse();
                bg2.layers.Reverse();
                return false;
            }
            if (bg1.layers[j] < bg2.layers[j])
            {
                bg1.layers.Reverse();
                bg2.layers.Reverse();
                return true;
            }
        }
        bg1.layers.Reverse();
        bg2.layers.Reverse();
        return false;
    }
    #endregion

    #region Equal

    /// <summary>
    /// Equal only with the same count and the same digit at every index; order does not matter
    /// here, so no reversal is needed.
    /// </summary>
    public static bool operator ==(BigDecimal bg1, BigDecimal bg2)
    {
        if (bg1.layers.Count != bg2.layers.Count)
        {
            return false;
        }
        for (int j = 0; j < bg1.layers.Count; j++)
        {
            if (bg1.layers[j] != bg2.layers[j])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same checks as ==, with the results inverted.
    /// </summary>
    public static bool operator !=(BigDecimal bg1, BigDecimal bg2)
    {
        if (bg1.layers.Count != bg2.layers.Count)
        {
            return true;
        }
        for (int j = 0; j < bg1.layers.Count; j++)
        {
            if (bg1.layers[j] != bg2.layers[j])
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region Greater

    /// <summary>
    /// Mirror of &lt;: digit count decides first, then the reversed lists are scanned from the top
    /// digit; equal numbers give false.
    /// </summary>
    public static bool operator >(BigDecimal bg1, BigDecimal bg2)
    {
        if (bg1.layers.Count > bg2.layers.Count)
        {
            return true;
        }
        if (bg1.layers.Count < bg2.layers.Count)
        {
            return false;
        }

        bg1.layers.Reverse();
        bg2.layers.Reverse();
        for (int j = 0; j < bg1.layers.Count; j++)
        {
            if (bg1.layers[j] > bg2.layers[j])
            {
                bg1.layers.Reverse();
                bg2.layers.Reverse();
                return true;
            }
            if (bg1.layers[j] < bg2.layers[j])
            {
                bg1.layers.Reverse();
                bg2.layers.Reverse();
                return false;
            }
        }
        bg1.layers.Reverse();
        bg2.layers.Reverse();
        return false;
    }

    /// <summary>
    /// Takes bg2's string length as its digit count and scans a temporary BigDecimal parsed from
    /// it, so only bg1 needs restoring. Example: [0,2,1] &gt; 99m is true by count alone.
    /// </summary>
    public static bool operator >(BigDecimal bg1, decimal bg2)
    {
        if (bg1.layers.Count > bg2.ToString().Length)
        {
            return true;
        }
        if (bg1.layers.Count < bg2.ToString().Length)
        {
            return false;
        }

        bg1.layers.Reverse();
        var other = new BigDecimal(bg2.ToString());
        other.layers.Reverse();
        for (int j = 0; j < bg1.layers.Count; j++)
        {
            if (bg1.layers[j] > other.layers[j])
            {
                bg1.layers.Reverse();
                return true;
            }
            if (bg1.layers[j] < other.layers[j])
            {
                bg1.layers.Reverse();
                return false;
            }
        }
        bg1.layers.Reverse();
        return false;
    }
    #endregion

    #region Less

    /// <summary>
    /// Same steps as the decimal &gt;, with true and false swapped; equal values give false.
    /// </summary>
    public static bool operator <(BigDecimal bg1, decimal bg2)
    {
        if (bg1.layers.Count > bg2.ToString().Length)
        {
            return false;
        }
        if (bg1.layers.Count < bg2.ToString().Length)
        {
            return true;
        }

        bg1.layers.Reverse();
        var other = new BigDecimal(bg2.ToString());
        other.layers.Reverse();
        for (int j = 0; j < bg1.layers.Count; j++)
        {
            if (bg1.layers[j] > other.layers[j])
            {
                bg1.layers.Reverse();
                return false;
            }
            if (bg1.layers[j] < other.layers[j])
            {
                bg1.layers.Reverse();
                return true;
            }
        }
        bg1.layers.Reverse();
        return false;
    }
    #endregion

    #region Equal

    /// <summary>
    /// Matches bg2's string length to the digit count, then compares in stored order against digits
    /// parsed from bg2.
    /// </summary>
    public static bool operator ==(BigDecimal bg1, decimal bg2)
    {
        if (bg1.layers.Count != bg2.ToString().Length)
        {
            return false;
        }

        var other = new BigDecimal(bg2.ToString());
        for (int j = 0; j < bg1.layers.Count; j++)
        {
            if (bg1.layers[j] != other.layers[j])
            {
                return false;
            }
        }
        return true;
    }

    public static bool operator !=(BigDecimal bg1, decimal bg2)
    {
        if (bg1.layers.Count != bg2.ToString().Length)
        {
            return true;
        }

        var other = new BigDecimal(bg2.ToString());
        for (int j = 0; j < bg1.layers.Count; j++)
        {
            if (bg1.layers[j] != other.layers[j])
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #endregion
}
