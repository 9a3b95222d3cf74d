/*
 * Computes a uniform UI scale from the screen size against a design resolution, treating the
 * longer screen side as the width whatever the orientation. Scale stays 1 until Init is called.
 */
using UnityEngine;
using LocalUtils;
public sealed class ScaleManager : SingletonBehaviour<ScaleManager>
{
    public float DesignWidth;
    public float DesignHeight;
    private float scale = 1f;
    
    
    public ScaleManager()
    {
    }
    
    /// <summary>
    /// Longer screen side; height below is the shorter one, so a rotated screen gives the same
    /// rates.
    /// </summary>
    private int width
    {
        get
        {
            if (Screen.width > Screen.height)
            {
                return Screen.width;
            }
            return Screen.height;
        }
    }
    
    private int height
    {
        get
        {
            if (Screen.width > Screen.height)
            {
                return Screen.height;
            }
            return Screen.width;
        }
    }
    
    public float XRate
    {
        get
        {
            return (float)this.width / this.DesignWidth;
        }
    }
    
    public float YRate
    {
        get
        {
            return (float)this.height / this.DesignHeight;
        }
    }

    public void Init()
    {
        float num = (float)this.width / this.DesignWidth;
        float num2 = (float)this.height / this.DesignHeight;
        // The smaller ratio keeps the design fitting on both axes: a 1920x1080 screen with a
        // 1136x640 design gives 1.690 and 1.6875, so Scale is 1.6875.
        float scale = Mathf.Min(num, num2);
        this.scale = scale;
    }

    public float Scale
    {
        get
        {
            return this.scale;
        }
    }
}
