/*
 * Builds a random call sign from one of six first words and one of six last words, giving 36
 * combinations.
 */
using UnityEngine;

public static class NameGenerator
{
	static readonly string[] FIRST = { "SWIFT", "IRON", "SILENT", "RED", "GHOST", "LUCKY" };
	static readonly string[] LAST = { "FOX", "HAWK", "VIPER", "WOLF", "BADGER", "COBRA" };

	public static string GetRandomName ()
	{
		return FIRST[Random.Range(0, FIRST.Length)] + " " + LAST[Random.Range(0, LAST.Length)];
	}
}
