/*
 * Tracks the lowest and highest integers added, and tests whether a value lies between them,
 * inclusive.
 */
using System;

namespace org.torletix.controls.helper
{
  public class IntegerRange
  {
    /// <summary>
    /// Low starts above High, so RangeIncludes is false for every value until the first AddValue.
    /// </summary>
    public IntegerRange()
    {
      Low = Int32.MaxValue;
      High = Int32.MinValue;
    }
    public int Low { get; private set; }
    public int High { get; private set; }
    public void AddValue(int val)
    {
      Low = Math.Min(Low, val);
      High = Math.Max(High, val);
    }
    public bool RangeIncludes(int val)
    {
      return (val >= Low && val <= High);
    }
  }
}
