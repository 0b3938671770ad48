/*
 * Parses the song XML asset and, under the child element named by the difficulty, adds one
 * dictionary per song holding its name, index and starsRequired text to songsList.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class SongsDatabase : SingletonMonoBehaviour<SongsDatabase> {

	public TextAsset songsAssetXml;

	public List<Dictionary<string,string>> songsList =  new List<Dictionary<string,string>>();
    
	
	List<Songs[]> songsFromFile = new List<Songs[]>();

	public void Load(string levelDiff)
	{
		// Only songsFromFile is cleared here, so repeated loads keep appending to songsList.
		songsFromFile.Clear();

		try
		{
			XDocument xmlDoc = XDocument.Parse(songsAssetXml.text);

			XElement songsRoot = xmlDoc.Root.Element(levelDiff);
			var songElements = songsRoot.Elements();

			foreach(var song in songElements)
			{
				Dictionary<string, string> sd = new Dictionary<string, string>();

				string songName = song.Element("name").Value;
				string songIndex = song.Element("index").Value;
				string stars = song.Element("starsRequired").Value;

				sd.Add("name", songName);
				sd.Add("index", songIndex);
				sd.Add("starsRequired", stars);

				songsList.Add(sd);
			}

		}
		catch(Exception ex)
		{
			// A parse failure or missing element is logged and ends the load, keeping any songs
			// already added.
			Debug.Log(ex, this);
		}
	}

}
