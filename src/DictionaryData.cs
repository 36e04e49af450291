/*
 * One dictionary row: Korean key text and a one-slot translation array.
 */
using UnityEngine;

public class DictionaryData
{
	public string mKorText;
	public string[] maText = new string[1];
}
