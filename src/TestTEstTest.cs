/*
 * Prints a string before and after replacing one substring, as a quick check of string.Replace.
 */
using UnityEngine;

public class TestTEstTest : MonoBehaviour
{
	void Start ()
	{
		string original = "poooop pooop {} poooop pooop";
		print(original);
		string replaced = original.Replace("poooop pooop", "pooooppooop");
		print(replaced);
	}

	void Update ()
	{
	}
}
