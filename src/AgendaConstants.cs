/*
 * Holds shared tolerance values for float and color difference comparisons.
 */
using UnityEngine;

public static class AgendaConstants
{
    public static float FloatComparisonThreshold = 0.00001f;
    //http://www.compuphase.com/cmetric.htm
    public static float ColorDifferenceComparisonThreshold = 0.01f;
}
