/*
 * One shout's text and its positive or negative type, grouped under a lookup key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class ShoutGroup
{
    public string Key;
    public List<Shout> Shouts;
}

public class Shout : MonoBehaviour 
{
	public ShoutType Type;
	public string Text;
}
