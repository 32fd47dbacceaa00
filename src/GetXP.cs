/*
 * Pairs a level with an xp value, both set by the constructor. The setters are private, so outside
 * code can only read them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GetXP
{
    public GetXP (int level, int xp)
    {
        this.level = level;
        this.xp = xp;
    }

    public int level { get; private set; }
	public int xp { get; private set; }
}
