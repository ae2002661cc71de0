/*
 * An Updater subclass that adds no behaviour of its own.
 */
using UnityEngine; 
using UnityEngine.UI; 
using UnityEngine.Assertions; 

using BreakInfinity; 
using ScottGarland; 

public class StaticPanel : Updater
{
	public StaticPanel() : base()
	{
		
	}

	protected override void CustomAwake ()
	{
		base.CustomAwake (); 
	}
}
