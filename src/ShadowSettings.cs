/*
 * Holds one global shadow quality setting, Low by default.
 */
using UnityEngine;

public static class ShadowSettings{
    public enum Quality
    {
        Low,
        High
    }
    public static Quality quality = Quality.Low;
}
