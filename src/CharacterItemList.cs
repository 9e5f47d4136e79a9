/*
 * ScriptableObject asset that holds an editable list of CharacterItem entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterItemList : ScriptableObject
{
	public List<CharacterItem> m_characters;
}
