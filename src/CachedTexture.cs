/*
 * Holds a loaded Texture2D with its file's last-access time and an Alpha8 flag.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public struct CachedTexture
{
	public DateTime fileLastAccessed;

	public Texture2D texture;

	public bool isAlpha8;
}
