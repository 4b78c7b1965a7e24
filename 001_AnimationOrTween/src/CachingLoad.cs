using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Loads a map bundle from cache, downloading it if specified version not present, then instantiates it.
/// </summary>
public class CachingLoad : MonoBehaviour 
{
	public string BundleURL;
	public string AssetName;
	public int version;
	
	public string DOMAIN = "http://203.0.113.10/~mapserver";
	
	/// <summary>
	/// With instantiate false the bundle is only stored in the cache, then unloaded.
	/// </summary>
	IEnumerator DownloadAndCache(string url, int version, bool instantiate)
	{
		// Wait for the Caching system to be ready
		while (!Caching.ready)
		{
			yield return null;
		}

		// Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
		using (WWW www = WWW.LoadFromCacheOrDownload (url, version))
		{
			yield return www;
			
			if(www.error != null)
			{
				Debug.Log(www.error);
			}else
			{
				AssetBundle bundle = www.assetBundle;
				
				if (!instantiate)
				{
					// A stage only pre-cached is not instantiated.
				}else if (AssetName == string.Empty)
				{
					Instantiate(bundle.mainAsset);
				}else
				{
					Instantiate(bundle.Load(AssetName));
				}
					
				// Unload the AssetBundles compressed contents to conserve memory
				bundle.Unload(false);
			} // memory is freed from the web stream (www.Dispose() gets called implicitly)
		}
	}
	
	IEnumerator DownloadMapVersions(int world,int diffcult)
	{
		using (WWW www = new WWW(DOMAIN+"/maps/"+world+"/"+((diffcult == 0) ? "easy" : "hard") +"/version.xml"))
		{
			yield return www;
			
			if(www.error != null)
			{
				Debug.Log(www.error);
			}else
			{	
				// One slot per level, 21 levels. A level missing from the XML keeps version 0.
				int[] mapVersions = new int[21];
				parseMapVersion(www.text, ref mapVersions);
				
				for (int i = 0; i < 21; ++i)
				{
					// URLs follow maps/<world>/easy or hard/<level>.unity3d, with levels numbered
					// from 1.
					bool isVersionCached = Caching.IsVersionCached(DOMAIN+"/maps/"+world+"/"+((diffcult == 0) ? "easy" : "hard") +"/"+(i+1)+".unity3d", mapVersions[i]);
	
					if(!isVersionCached)
					{
						StartCoroutine(DownloadAndCache(DOMAIN+"/maps/"+world+"/"+((diffcult == 0) ? "easy" : "hard") +"/"+(i+1)+".unity3d",mapVersions[i],false));
					}
				}
			}
		}
	}
	
	void parseMapVersion(string data, ref int[] versions)
	{
		string text;
		
		using(StringReader reader = new StringReader(data)) 
		{
			while((text=reader.ReadLine())!=null) 
			{
				text = text.Replace("\t", string.Empty);
				// XML levels are 1-based, so level 1 fills slot 0. A line with no readable level
				// gives -1 and is skipped.
				int level = getLevelFromXML(text)-1;
				
				if(0 <= level && level < versions.Length)
				{
					int version = getVersionFromXML(text);
					versions[level] = version;
				}
			}
		}
	}
	
	void Start()
	{
		// Pre-caches every level of world 5 on the easy setting, alongside the configured bundle.
		StartCoroutine(DownloadMapVersions(5, 0));
		
		StartCoroutine(DownloadAndCache(BundleURL,version,true));
	}

	/// <summary>
	/// Reads the three characters after a leading '&lt;'. For example, "&lt;012 version=3" gives
	/// 12. The line must be longer than 3 characters.
	/// </summary>
	private int getLevelFromXML(string str)
	{
		int index=0;
		if(str.Length > index+3 && str[index] == '<')
		{
			index++;
			return atoi(string.Empty + str[index] +str[index+1] +str[index+2]);
		}
		return 0;
	}
	
	/// <summary>
	/// Reads up to three characters after "version=". A match at position 0, or no match, gives 0.
	/// </summary>
	private int getVersionFromXML(string str)
	{
		int index=str.IndexOf("version=");
		if(0<index)
		{
			index += "version=".Length;
			return atoi(str.Substring(index, Math.Min(3, str.Length - index)));
		}
		return 0;
	}
	
	/// <summary>
	/// Parses leading decimal digits and stops at the first non-digit. An empty or non-numeric
	/// string gives 0.
	/// </summary>
	private int atoi(string str)
	{
		int returnValue=0;
		for(int i=0 ; i<str.Length && str[i]>='0' && str[i]<='9' ; i++)
		{
			returnValue *= 10;
			switch(str[i])
			{
			case '0':
				returnValue += 0;
				break;
			case '1':
				returnValue += 1;
				break;
			case '2':
				returnValue += 2;
				break;
			case '3':
				returnValue += 3;
				break;
			case '4':
				returnValue += 4;
				break;
			case '5':
				returnValue += 5;
				break;
			case '6':
				returnValue += 6;
				break;
			case '7':
				returnValue += 7;
				break;
			case '8':
				returnValue += 8;
				break;
			case '9':
				returnValue += 9;
				break;
			}
		}
		return returnValue;
	}
}
