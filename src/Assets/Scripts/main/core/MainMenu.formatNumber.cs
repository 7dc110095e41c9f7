using UnityEngine;

public partial class MainMenu : MonoBehaviour {

	// groups the digits by thousands with the literal mile_separator
	public static string formatNumber(string num)
	{
		for (int i = num.Length-3; i > 0; i -= 3)
			num = num.Insert(i, mile_separator);
		return num;
	}
}
