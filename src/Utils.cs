using UnityEngine;

public class Utils {

	/// <summary>
	/// The object's name without the "(Clone)" that Instantiate adds.
	/// </summary>
	public static string getGameObjectName(string name){
		return name.Replace("(Clone)", "");
	}
	
	public static bool isNullOrEmpty(string value){
		return value == null || value.Length == 0;
	}

}
