using UnityEngine;

public static class CharacterUtils
{
	/// <summary>
	/// Parallel lookup arrays of display names and short codes for one race and two genders.
	/// </summary>
	public static string[]  raceToName		= new string[1] { "Wafi"};
	public static string[]  genderToName 	= new string[2] { "Male","Female"};
	public static string[]  genderTerm		= new string[2] { "M" ,"F"};
	public static string[]  raceTerm		= new string[1] { "Wa" };
}
