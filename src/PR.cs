/*
 * Serializable record pairing a number with a string key and value.
 */
using UnityEngine;
using System;

[Serializable]
public class PR
{
	public int Num;
	public string Key;
	public string Value;
}
