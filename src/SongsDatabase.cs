using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class SongsDatabase : SingletonMonoBehaviour<SongsDatabase> {

	public TextAsset songsAssetXml;

	public List<Dictionary<string,string>> songsList =  new List<Dictionary<string,string>>();
    
	
	List<Songs[]> songsFromFile = new List<Songs[]>();

	/// <summary>
	/// Reads the child element named by levelDiff and appends name, index and starsRequired for
	/// each song to songsList. Entries from earlier calls are kept.
	/// </summary>
	public void Load(string levelDiff)
	{
		songsFromFile.Clear();

		// A missing difficulty or a missing child element throws inside this block. The error is
		// only logged, and songs added before the failure stay in the list.
		try
		{
			XDocument xmlDoc = XDocument.Parse(songsAssetXml.text);

			XElement songsRoot = xmlDoc.Root.Element(levelDiff);
			var songsList = songsRoot.Elements();

			foreach(var song in songsList)
			{
				Dictionary<string, string> sd = new Dictionary<string, string>();

				var name = song.Element("name");
				string songName = name.Value;

				var index = song.Element("index");
				string songIndex = index.Value;

				var starsRequired = song.Element("starsRequired");
				string stars = starsRequired.Value;

				sd.Add("name", songName);
				sd.Add("index", songIndex);
				sd.Add("starsRequired", stars);

				this.songsList.Add(sd);
			}

		}
		catch(Exception ex)
		{
			Debug.Log(ex, this);
		}
	}

}
