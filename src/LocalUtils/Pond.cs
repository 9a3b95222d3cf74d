/*
 * Draws a random index with probability proportional to the weights given to the constructor,
 * which stores their running sums.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LocalUtils{
    /// <summary>
    /// Pond.
    /// 水池. 用于随机.
    /// 使用场景：我们需要随机算些概率问题
    /// </summary>
    	
    public sealed class Pond{
	    private List<float> items;

	    public Pond(params float[] weights){
		    items = new List<float>(weights.Length + 1);
		    items.Add(0.0f);
		    for(int i = 0; i < weights.Length; ++i){
			    if(weights[i] < 0.0f) Debug.LogError ("weight " + i + " < 0");
			    items.Add(items[i] + weights[i]);
		    }
	    }

	    public int Draw(){
		    // Weights 1 and 3 store 0, 1, 4, and r = 2.5 falls in [1, 4) so 1 is returned. With no
		    // weights the loop never runs and -1 is returned.
		    float r = UnityEngine.Random.Range (0.0f, items[items.Count - 1]);
		    for(int i = 0; i < items.Count - 1; ++i)
			    if(items[i] <= r && r < items[i + 1]) return i;
		    return -1;
	    }
    }}
