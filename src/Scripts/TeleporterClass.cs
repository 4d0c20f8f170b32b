/*
 * Holds a grid position and a string key; the default constructor gives zeros and an empty key.
 */
using UnityEngine;

public class TeleporterClass
{
	public int x1, y1;
	public string key;


	public TeleporterClass()
	{
		x1 = y1 = 0;
		key = string.Empty;
	}


	public TeleporterClass(int sx1, int sy1, string keyy)
	{
		x1 = sx1;
		y1 = sy1;
		key = keyy;
	}

}
