/*
 * Field attribute that holds a min/max numeric range and a text label for each end, stored exactly
 * as passed to the constructor.
 */
using UnityEngine;

public class LabelRangeAttribute : PropertyAttribute
{
    public string minLabel;
    public string maxLabel;
    public float min;
    public float max;

    public LabelRangeAttribute(string minLabel, float min, string maxLabel, float max)
    {
        this.min = min;
        this.max = max;
        this.minLabel = minLabel;
        this.maxLabel = maxLabel;
    }
}
