using UnityEngine;

public class TestTEstTest : MonoBehaviour
{
	void Start ()
	{
		// Prints the string before and after Replace to check how the braces survive it.
		string s = "poooop pooop {} poooop pooop";
		print(s);
		string b = s.Replace("poooop pooop", "pooooppooop");
		print(b);
	}

	void Update ()
	{
	}
}
