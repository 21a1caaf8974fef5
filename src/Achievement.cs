/*
 * One achievement's name and whether it has been earned.
 */
using System;

[Serializable]
public class Achievement {
	public string appleID;
	public bool achieved;
}
