/*
 * Serializable record pairing a selection model and an in-game prefab with an unlock score and a
 * name.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterItem
{
	public GameObject m_characterSelectionModel;
	public GameObject m_characterInGamePrefab;
	public int m_scoreToUnlock;
	public string m_characterName = "new Character";
}
